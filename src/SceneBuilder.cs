using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;

sealed partial class SceneBuilder
{
    GeometryModel3D model_cart;
    GeometryModel3D model_spring1;
    GeometryModel3D model_spring2;
    GeometryModel3D model_spring3;
    GeometryModel3D model_damper;
    GeometryModel3D model_propeller1;
    GeometryModel3D model_propeller2;
    GeometryModel3D model_shaker;
    // the color of elements
    SolidColorBrush cBrush1  = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 179, 0, 80));
    SolidColorBrush cBrush1a = new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 179, 0, 80));
    SolidColorBrush cBrush2  = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 57, 91, 191));
    SolidColorBrush cBrush2a = new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 57, 91, 191));
    SolidColorBrush cBrush3  = new SolidColorBrush(System.Windows.Media.Color.FromArgb(127, 0, 0, 0));
    SolidColorBrush cBrush4  = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 0, 114));
    SolidColorBrush cBrush4a = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 0, 114));
    const double Gravity = -9.80665;
    double rail_length;
    public SceneBuilder(double l)
    {
        // Only the opaque brushes are frozen; cBrush1a, cBrush2a and cBrush4a stay mutable, so
        // they can still be changed or animated later.
        cBrush2.Freeze();
        cBrush1.Freeze();
        cBrush3.Freeze();
        cBrush4.Freeze();
        rail_length = l;

        // create the model
        model_cart = create_box(cBrush1, 0.5, 1.5, 0.06, 0, 0, 0, 0, 0, 0);
        model_propeller1 = create_box(cBrush1a, 0.5, 1.5, 0.06, 0, 0, 0, 0, 0, 0);
        model_spring1 = create_box(cBrush2, 0.5, 1.5, 0.06, 0, 0, 0, 0, 0, 0);
        model_spring2 = create_box(cBrush2a, 0.5, 1.5, 0.06, 0, 0, 0, 0, 0, 0);
        model_damper = create_filled_circle(cBrush3, 0.5, 1.5, 0.06, 0, 0, 0, 0, 0, 0);
        // The depth offset is derived from the rail length: with l = 2.0 this passes -(2.0 -
        // 0.075) = -1.925, so rail_length must be set before this line.
        model_propeller2 = create_rectanglez(cBrush4, 0.5, 0.06, -(rail_length - 0.075), 0, 0, 0, 0, 0, 0.0);
        // The shaker uses a fixed offset of -1.0 and ignores rail_length.
        model_shaker = create_rectanglez(cBrush4a, 0.5, 0.06, -1.0, 0, 0, 0, 0, 0, 0.0);
        // Built last with cBrush4a, which shares its colour with model_shaker.
        model_spring3 = create_box(cBrush4a, 0.5, 1.0, 0.06, 0, 0, 0, 0, 0, 0);
    }

    // Samples are one time step apart (PixelScale steps per second, see Trajectory), so at 1000
    // steps per second and 20 m/s they lie 2 cm apart; the models go every Spacing metres of the
    // samples' Velocity (the step length, as NoLimitsExporter adds it up) instead.
    const double Spacing = 1.0;
    // The shadows lie just above the grid lines, which are at 0.1.
    const double ShadowHeight = 0.15;

    // l is the heartline height above the track line (Trajectory.Damping), which
    // model_propeller2 spans.
    public void SetDamping(double l)
    {
        rail_length = l;
        model_propeller2 = create_rectanglez(cBrush4, 0.5, 0.06, -(rail_length - 0.075), 0, 0, 0, 0, 0, 0.0);
    }

    // Gives each section from start to count - 1 a new visual drawn from its samples; the caller
    // puts it into the viewport.
    public void Build(ref List<Component> sections, int start, int count, int selected, bool shadows, bool finTypeZero, bool finTypeOne, bool finTypeTwo)
    {
        for (int i = start; i < count; i++)
        {
            sections[i].Visual = new ModelVisual3D();
            fill_section(sections[i], i == selected, shadows, finTypeZero, finTypeOne, finTypeTwo);
        }
    }

    // Redraws the visuals already in the viewport: the old section as unselected, the new one as
    // selected. An index outside the list is skipped, and so is a section not built yet (the list
    // selects a section before its first Build).
    public void Update(ref List<Component> sections, int oldIndex, int newIndex, bool shadows, bool finTypeZero, bool finTypeOne, bool finTypeTwo)
    {
        if (oldIndex >= 0 && oldIndex < sections.Count && sections[oldIndex].Visual != null)
            fill_section(sections[oldIndex], false, shadows, finTypeZero, finTypeOne, finTypeTwo);
        if (newIndex >= 0 && newIndex < sections.Count && sections[newIndex].Visual != null)
            fill_section(sections[newIndex], true, shadows, finTypeZero, finTypeOne, finTypeTwo);
    }

    // Replaces the children of the section's visual with the models placed along its samples:
    // a box on the track line (Stress, Moment, Displacement), its translucent twin on the
    // heartline (Strain, Curvature, Rotation), the fin of the chosen type and the shadow of the
    // track on the ground. The models are built in the sample's frame: x along the track, y from
    // the track line up to the heartline, z across.
    void fill_section(Component section, bool selected, bool shadows, bool finTypeZero, bool finTypeOne, bool finTypeTwo)
    {
        // Translucent models are drawn after the solid ones, so the solid ones show through them.
        Model3DGroup solid = new Model3DGroup();
        Model3DGroup clear = new Model3DGroup();
        GeometryModel3D track = selected ? model_cart : model_spring1;
        GeometryModel3D heartline = selected ? model_propeller1 : model_spring2;
        List<StepResult> samples = section.Samples();
        // Starting at Spacing puts models on the first sample.
        double travelled = Spacing;
        for (int i = 0; i < samples.Count; i++)
        {
            StepResult sample = samples[i];
            // After a breakdown the speed is NaN from here on; NoLimitsExporter stops there too.
            if (double.IsNaN(sample.Time))
                break;
            travelled += sample.Velocity;
            if (travelled < Spacing)
                continue;
            travelled = 0.0;

            // The orientation as NoLimitsExporter.CreateState takes it. Trajectory turns the
            // sample frame into the world as q* v q: the Euler angles give that as roll
            // Compression, then pitch Tension, then yaw Torque (radians).
            Matrix3D orientation = Matrix3D.Identity;
            if (section.Mode() == Toggle.Off)
            {
                orientation.Rotate(new Quaternion(new Vector3D(1, 0, 0), sample.Compression * 180.0 / Math.PI));
                orientation.Rotate(new Quaternion(new Vector3D(0, 0, 1), sample.Tension * 180.0 / Math.PI));
                orientation.Rotate(new Quaternion(new Vector3D(0, 1, 0), sample.Torque * 180.0 / Math.PI));
            }
            else
            {
                Quaternion rotation = sample.TargetOrientation;
                rotation.Conjugate();
                orientation.Rotate(rotation);
            }
            Vector3D heart = new Vector3D(sample.Strain, sample.Curvature, sample.Rotation);
            Vector3D rail = new Vector3D(sample.Stress, sample.Moment, sample.Displacement);

            place(solid, track, orientation, rail);
            place(clear, heartline, orientation, heart);
            // The strip fins hang from the heartline towards the track; the box fin lies halfway
            // between the two lines.
            if (finTypeZero)
                place(solid, model_propeller2, orientation, heart);
            else if (finTypeOne)
                place(solid, model_shaker, orientation, heart);
            else if (finTypeTwo)
                place(solid, model_spring3, orientation, (heart + rail) / 2.0);
            if (shadows)
            {
                // Flat on the ground under the track line, turned to the heading only.
                Vector3D forward = orientation.Transform(new Vector3D(1, 0, 0));
                Matrix3D heading = Matrix3D.Identity;
                heading.Rotate(new Quaternion(new Vector3D(0, 1, 0), Math.Atan2(-forward.Z, forward.X) * 180.0 / Math.PI));
                place(clear, model_damper, heading, new Vector3D(sample.Stress, ShadowHeight, sample.Displacement));
            }
        }
        Model3DGroup models = new Model3DGroup();
        models.Children.Add(solid);
        models.Children.Add(clear);
        ModelVisual3D content = new ModelVisual3D();
        content.Content = models;
        section.Visual.Children.Clear();
        section.Visual.Children.Add(content);
    }

    // Adds a model sharing the template's mesh and material, turned by orientation and moved to
    // position.
    void place(Model3DGroup group, GeometryModel3D template, Matrix3D orientation, Vector3D position)
    {
        Matrix3D matrix = orientation;
        matrix.Translate(position);
        GeometryModel3D model = new GeometryModel3D(template.Geometry, template.Material);
        model.Transform = new MatrixTransform3D(matrix);
        group.Children.Add(model);
    }

    // A box centred at the origin: width along x, length along z, thickness along y. The six
    // trailing numbers are 0 at every call and not used.
    GeometryModel3D create_box(SolidColorBrush brush, double width, double length, double thickness, double n1, double n2, double n3, double n4, double n5, double n6)
    {
        MeshGeometry3D mesh = new MeshGeometry3D();
        add_cuboid(mesh, -width / 2, width / 2, -thickness / 2, thickness / 2, -length / 2, length / 2);
        return new GeometryModel3D(mesh, new DiffuseMaterial(brush));
    }

    // A flat disc at the origin facing up (+y), width across x and length across z, so it covers
    // the box of the same sizes. It has no thickness; the trailing numbers are 0 at every call
    // and not used.
    GeometryModel3D create_filled_circle(SolidColorBrush brush, double width, double length, double thickness, double n1, double n2, double n3, double n4, double n5, double n6)
    {
        MeshGeometry3D mesh = new MeshGeometry3D();
        int segments = 32;
        mesh.Positions.Add(new Point3D(0, 0, 0));
        for (int i = 0; i < segments; i++)
        {
            double angle = 2 * Math.PI * i / segments;
            mesh.Positions.Add(new Point3D(width / 2 * Math.Cos(angle), 0, length / 2 * Math.Sin(angle)));
        }
        for (int i = 0; i < segments; i++)
        {
            // centre, next, this: counter-clockwise seen from above
            mesh.TriangleIndices.Add(0);
            mesh.TriangleIndices.Add(1 + (i + 1) % segments);
            mesh.TriangleIndices.Add(1 + i);
        }
        return new GeometryModel3D(mesh, new DiffuseMaterial(brush));
    }

    // A flat strip from the origin to depth along y (a negative depth points down from the
    // heartline to the track), width along x and thickness along z. The trailing numbers are 0
    // at every call and not used.
    GeometryModel3D create_rectanglez(SolidColorBrush brush, double width, double thickness, double depth, double n1, double n2, double n3, double n4, double n5, double n6)
    {
        MeshGeometry3D mesh = new MeshGeometry3D();
        add_cuboid(mesh, -width / 2, width / 2, Math.Min(0, depth), Math.Max(0, depth), -thickness / 2, thickness / 2);
        return new GeometryModel3D(mesh, new DiffuseMaterial(brush));
    }

    // Adds the six faces of a box, four corners each so every face is lit flat.
    void add_cuboid(MeshGeometry3D mesh, double x0, double x1, double y0, double y1, double z0, double z1)
    {
        add_face(mesh, new Point3D(x1, y0, z1), new Point3D(x1, y0, z0), new Point3D(x1, y1, z0), new Point3D(x1, y1, z1));
        add_face(mesh, new Point3D(x0, y0, z0), new Point3D(x0, y0, z1), new Point3D(x0, y1, z1), new Point3D(x0, y1, z0));
        add_face(mesh, new Point3D(x0, y1, z1), new Point3D(x1, y1, z1), new Point3D(x1, y1, z0), new Point3D(x0, y1, z0));
        add_face(mesh, new Point3D(x0, y0, z0), new Point3D(x1, y0, z0), new Point3D(x1, y0, z1), new Point3D(x0, y0, z1));
        add_face(mesh, new Point3D(x0, y0, z1), new Point3D(x1, y0, z1), new Point3D(x1, y1, z1), new Point3D(x0, y1, z1));
        add_face(mesh, new Point3D(x1, y0, z0), new Point3D(x0, y0, z0), new Point3D(x0, y1, z0), new Point3D(x1, y1, z0));
    }

    // The corners go counter-clockwise seen from outside, which makes that side the front.
    void add_face(MeshGeometry3D mesh, Point3D a, Point3D b, Point3D c, Point3D d)
    {
        int first = mesh.Positions.Count;
        mesh.Positions.Add(a);
        mesh.Positions.Add(b);
        mesh.Positions.Add(c);
        mesh.Positions.Add(d);
        mesh.TriangleIndices.Add(first);
        mesh.TriangleIndices.Add(first + 1);
        mesh.TriangleIndices.Add(first + 2);
        mesh.TriangleIndices.Add(first);
        mesh.TriangleIndices.Add(first + 2);
        mesh.TriangleIndices.Add(first + 3);
    }
}
