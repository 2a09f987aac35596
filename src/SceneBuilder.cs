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
}
