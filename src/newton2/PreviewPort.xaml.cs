/*
 * A WPF user control that shows a 3D scene: a gray floor, thin grid strips every 10 units and a
 * translucent box, all added to Viewport in the constructor. Four cameras are kept in fields, and
 * SetViewMode decides which one Viewport renders, recording the choice in CurrentView. While
 * IsRunning is true, FrameTimer reads the keyboard and mouse every 20 ms and calls the Move and
 * Strafe methods, which push the perspective camera along its own axes. The pan methods move
 * whichever orthographic camera is active, scaled by its width. Every move clamps the position to
 * Y 1..149 and to X and Z within GridRadius minus 1.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace newton2
{
	//3D preview control
	public sealed partial class PreviewPort : UserControl
	{
		//Grid Radius Limit
		private double GridRadius = 220.0;

		//Used by the camera movement timer
		//Determines the distance traveled every 20 msec
		private double MoveIncrement = 0.2;
		/// <summary>
		/// Factor applied to MoveIncrement when Shift is the only modifier held, so a fast tick
		/// moves 0.2 * 3 = 0.6 units instead of 0.2.
		/// </summary>
		private double FastModifier = 3.0;
		/// <summary>
		/// FrameTimer_Tick checks this flag on every tick and stops the timer once it is false, so
		/// clearing it ends camera motion by the next tick.
		/// </summary>
		public bool IsRunning = false;
		public bool IsDragging = false;
		/// <summary>
		/// Created and wired in the constructor but not started there.
		/// </summary>
		public DispatcherTimer FrameTimer;

		//Cameras
		public PerspectiveCamera perspectiveCamera = new PerspectiveCamera(new Point3D(-5, 24, 4), new Vector3D(9.5, -5.3, -4), new Vector3D(0, 1, 0), 45);
		/// <summary>
		/// Sits at X -219, which is exactly the lowest X the clamps allow (-GridRadius + 1), and
		/// looks along +X at the scene.
		/// </summary>
		private OrthographicCamera OrthoSideRight = new OrthographicCamera(new Point3D(-219, 20, 0), new Vector3D(1, 0, 0), new Vector3D(0, 1, 0), 40);
		/// <summary>
		/// Mirrors the side camera on the Z axis: Z 219 is the highest Z the clamps allow, and it
		/// looks along -Z.
		/// </summary>
		private OrthographicCamera OrthoNear = new OrthographicCamera(new Point3D(0, 20, 219), new Vector3D(0, 0, -1), new Vector3D(0, 1, 0), 40);
		/// <summary>
		/// Placed at Y 149, the clamp ceiling, looking straight down; its up vector is +X because
		/// an up vector parallel to the look direction would leave the view orientation undefined.
		/// </summary>
		private OrthographicCamera OrthoTop = new OrthographicCamera(new Point3D(0, 149, 0), new Vector3D(0, -1, 0), new Vector3D(1, 0, 0), 40);
		/// <summary>
		/// Starts as Perspective to match the camera the constructor assigns.
		/// </summary>
		private CameraView CurrentView = CameraView.Perspective;

		//Constructor - setups up default cameras
		public PreviewPort()
		{
			// Must run first, because it creates Viewport from the XAML before the camera and
			// models are attached to it.
			InitializeComponent();

			// The perspective camera is shown first, as CurrentView says.
			Viewport.Camera = perspectiveCamera;

			//Main grid
			Viewport.Children.Add(BuildPlane(new SolidColorBrush(Color.FromArgb(255, 190, 190, 190)), GridRadius, GridRadius, -0.1));

			//Grid lines
			Viewport.Children.Add(BuildPlane(Brushes.LightGray));

			//Translucent platform
			Viewport.Children.Add(BuildPlatform(new SolidColorBrush(Color.FromArgb(32, 255, 255, 255)), 440, 440, 220, 0));

			//Initialize Timer (Tick event is defined below)
			FrameTimer = new DispatcherTimer(DispatcherPriority.Send);
			// At 20 ms per tick and 0.2 units per move, a held key moves the camera 10 units per
			// second, or 30 with Shift.
			FrameTimer.Interval = TimeSpan.FromMilliseconds(20);
			FrameTimer.Tick += FrameTimer_Tick;
		}

		//Returns the current view mode
		public CameraView GetViewMode()
		{
			return CurrentView;
		}

		//Switches the active camera
		public void SetViewMode(CameraView ViewOption)
		{
			// Stored before the switch, so a value outside the four cases is still recorded while
			// the camera and cursor stay as they were.
			CurrentView = ViewOption;
			switch (ViewOption)
			{
				case CameraView.Perspective:
					// A null Cursor falls back to the inherited cursor; each orthographic view
					// shows the SizeAll cursor instead.
					this.Cursor = null;
					Viewport.Camera = perspectiveCamera;
					break;
				case CameraView.Side:
					this.Cursor = Cursors.SizeAll;
					Viewport.Camera = OrthoSideRight;
					break;
				case CameraView.Front:
					this.Cursor = Cursors.SizeAll;
					Viewport.Camera = OrthoNear;
					break;
				case CameraView.Top:
					this.Cursor = Cursors.SizeAll;
					Viewport.Camera = OrthoTop;
					break;
			}
		}

		//Obtains width of orthographic views
		public double GetOrthoWidth()
		{
			// Only valid while an orthographic view is active; with the perspective camera the
			// cast gives null and reading Width throws. PanUp and PanLeft depend on this value.
			return (Viewport.Camera as OrthographicCamera).Width;
		}

		//Sets width of orthographic views
		public void SetOrthoWidth(double Value)
		{
			(Viewport.Camera as OrthographicCamera).Width = Value;
		}

		//A plain rectangle; used for the grid
		private ModelVisual3D BuildPlane(Brush GlobalBrush, double Width, double Depth, double InvY)
		{
			// Builds a flat rectangle at Y 0 with corners at plus and minus Width in X and Depth
			// in Z; the call with GridRadius 220 covers -220..220 on both axes.
			ModelVisual3D ResultPlane = new ModelVisual3D();

			GeometryModel3D Plane;
			MeshGeometry3D PlaneGeometry;
			PlaneGeometry = new MeshGeometry3D();
			PlaneGeometry.Positions.Add(new Point3D(-Width, 0, -Depth));
			PlaneGeometry.Positions.Add(new Point3D(Width, 0, -Depth));
			PlaneGeometry.Positions.Add(new Point3D(Width, 0, Depth));
			PlaneGeometry.Positions.Add(new Point3D(-Width, 0, Depth));
			// Both triangles wind so their normal points to +Y (for triangle 0,2,1 the cross
			// product of (2W,0,2D) and (2W,0,0) is (0,4WD,0)). Because only the front Material is
			// set, the floor is visible from above and not from below.
			PlaneGeometry.TriangleIndices = new Int32Collection(new Int32[] { 0, 2, 1, 0, 3, 2 });
			Plane = new GeometryModel3D(PlaneGeometry, (System.Windows.Media.Media3D.Material)(new DiffuseMaterial(GlobalBrush)));
			Plane.Transform = new Transform3DGroup();
			Transform3DGroup TransformAdd = Plane.Transform as Transform3DGroup;
			TransformAdd.Children.Add(new TranslateTransform3D(0, 0, 0));

			ResultPlane.Content = Plane;

			return ResultPlane;
		}

		//A plain square, offset on the ground
		private GeometryModel3D BuildRotatedPlane(Brush GlobalBrush, double WidthXRotation, double WidthYRotation, double Depth)
		{
			// Builds a square with half-size Depth, lifted to Y 0.1 and shifted by WidthXRotation
			// in X and WidthYRotation in Z.
			GeometryModel3D Plane;
			MeshGeometry3D PlaneGeometry = new MeshGeometry3D();
			// The 0.1 lift keeps the strips off the floor at Y 0 so the two surfaces never share
			// the same depth and the strips draw on top.
			PlaneGeometry.Positions.Add(new Point3D(-Depth, 0.1, -Depth));
			PlaneGeometry.Positions.Add(new Point3D(Depth, 0.1, -Depth));
			PlaneGeometry.Positions.Add(new Point3D(Depth, 0.1, Depth));
			PlaneGeometry.Positions.Add(new Point3D(-Depth, 0.1, Depth));
			PlaneGeometry.TriangleIndices = new Int32Collection(new Int32[] { 0, 2, 1, 0, 3, 2 });
			Plane = new GeometryModel3D(PlaneGeometry, (System.Windows.Media.Media3D.Material)(new DiffuseMaterial(GlobalBrush)));
			Plane.Transform = new Transform3DGroup();
			Transform3DGroup TransformAdd = Plane.Transform as Transform3DGroup;
			TransformAdd.Children.Add(new TranslateTransform3D(WidthXRotation, 0, WidthYRotation));

			return Plane;
		}

		//A rectangle with separate X and Z half-extents
		private GeometryModel3D BuildRotatedPlane(Brush GlobalBrush, double WidthXRotation, double WidthYRotation, double Depth, double InvY)
		{
			// Like the four-argument overload, but with separate half-extents: Depth along X and
			// InvY along Z. For example, (SetXRotation, 0, 0.05, 220) gives a strip 0.1 wide in X
			// and 440 long in Z, centered at X = SetXRotation.
			GeometryModel3D Plane;
			MeshGeometry3D PlaneGeometry = new MeshGeometry3D();
			PlaneGeometry.Positions.Add(new Point3D(-Depth, 0.1, -InvY));
			PlaneGeometry.Positions.Add(new Point3D(Depth, 0.1, -InvY));
			PlaneGeometry.Positions.Add(new Point3D(Depth, 0.1, InvY));
			PlaneGeometry.Positions.Add(new Point3D(-Depth, 0.1, InvY));
			PlaneGeometry.TriangleIndices = new Int32Collection(new Int32[] { 0, 2, 1, 0, 3, 2 });
			Plane = new GeometryModel3D(PlaneGeometry, (System.Windows.Media.Media3D.Material)(new DiffuseMaterial(GlobalBrush)));
			Plane.Transform = new Transform3DGroup();
			Transform3DGroup TransformAdd = Plane.Transform as Transform3DGroup;
			TransformAdd.Children.Add(new TranslateTransform3D(WidthXRotation, 0, WidthYRotation));

			return Plane;
		}

		//Grid lines in both directions
		//This fills the grid
		private ModelVisual3D BuildPlane(Brush GlobalBrush)
		{
			ModelVisual3D Result = new ModelVisual3D();

			//Loops by 10 units
			Model3DGroup PlaneGroup = new Model3DGroup();
			// Both offsets are raised by 10 before each use, so the first strips sit at -210, not
			// -220.
			double SetXRotation = -220;
			double SetYRotation = -220;
			// 43 passes place strips at -210, -200, ..., 210 (-220 + 43 * 10), giving 43 strips
			// along each axis; no strip lies on the ±220 edges.
			for (Int32 GlobalIter = 0; GlobalIter < 43; GlobalIter++)
			{
				SetXRotation = SetXRotation + 10;
				SetYRotation = SetYRotation + 10;
				//Cross Axis
				PlaneGroup.Children.Add(BuildRotatedPlane(GlobalBrush, SetXRotation, 0, 0.05, GridRadius));
				//Lateral Axis
				PlaneGroup.Children.Add(BuildRotatedPlane(GlobalBrush, 0, SetYRotation, GridRadius, 0.05));
			}

			//Provide the content.
			Result.Content = PlaneGroup;
			return Result;
		}

		//Width, Height, and Depth are the platform dimensions
		private ModelVisual3D BuildPlatform(Brush GlobalBrush, double Width, double Height, double Depth, double AdjustY)
		{
			// The halved values are used as plus and minus extents, so the 440 by 440 call spans
			// -220..220 in X and Z. Depth is used as the top Y (220 here), and the bottom sits at
			// -0.1.
			Width = Width / 2.0;
			Height = Height / 2.0;

			MeshGeometry3D PlaneGeometry = new MeshGeometry3D();

			GeometryModel3D Plane;
			ModelVisual3D Result = new ModelVisual3D();

			//First rectangle
			PlaneGeometry.Positions.Add(new Point3D(-Width, Depth, Height));
			// The six faces each get their own four vertices, in this order: front at +Height Z,
			// left at -Width X, top at Y Depth, right at +Width X, bottom at Y -0.1, and back at
			// -Height Z. The index list splits each group of four at i, i+1, i+2 and i+1, i+3,
			// i+2.
			PlaneGeometry.Positions.Add(new Point3D(-Width, -0.1, Height));
			PlaneGeometry.Positions.Add(new Point3D(Width, Depth, Height));
			PlaneGeometry.Positions.Add(new Point3D(Width, -0.1, Height));
			//Side rect
			PlaneGeometry.Positions.Add(new Point3D(-Width, Depth, -Height));
			PlaneGeometry.Positions.Add(new Point3D(-Width, -0.1, -Height));
			//Other side rect
			PlaneGeometry.Positions.Add(new Point3D(-Width, Depth, Height));
			PlaneGeometry.Positions.Add(new Point3D(-Width, -0.1, Height));
			//Closing sides rect
			PlaneGeometry.Positions.Add(new Point3D(Width, Depth, -Height));
			PlaneGeometry.Positions.Add(new Point3D(-Width, Depth, -Height));
			PlaneGeometry.Positions.Add(new Point3D(Width, Depth, Height));
			PlaneGeometry.Positions.Add(new Point3D(-Width, Depth, Height));
			//Opposing
			PlaneGeometry.Positions.Add(new Point3D(Width, Depth, Height));
			PlaneGeometry.Positions.Add(new Point3D(Width, -0.1, Height));
			PlaneGeometry.Positions.Add(new Point3D(Width, Depth, -Height));
			PlaneGeometry.Positions.Add(new Point3D(Width, -0.1, -Height));
			//Opposing closing sides rect
			PlaneGeometry.Positions.Add(new Point3D(Width, -0.1, Height));
			PlaneGeometry.Positions.Add(new Point3D(-Width, -0.1, Height));
			PlaneGeometry.Positions.Add(new Point3D(Width, -0.1, -Height));
			PlaneGeometry.Positions.Add(new Point3D(-Width, -0.1, -Height));
			PlaneGeometry.Positions.Add(new Point3D(Width, Depth, -Height));
			PlaneGeometry.Positions.Add(new Point3D(Width, -0.1, -Height));
			PlaneGeometry.Positions.Add(new Point3D(-Width, Depth, -Height));
			PlaneGeometry.Positions.Add(new Point3D(-Width, -0.1, -Height));

			//Winding triangles (supports winding in one-direction only)
			PlaneGeometry.TriangleIndices =
				new Int32Collection(new Int32[] { 0, 1, 2, 1, 3, 2, 
												  4, 5, 6, 5, 7, 6, 
												  8, 9, 10, 9, 11, 10, 
												  12, 13, 14, 13, 15, 14, 
												  16, 17, 18, 17, 19, 18, 
												  20, 21, 22, 21, 23, 22 });
			//Add our final mesh
			Plane = new GeometryModel3D();
			Plane.Geometry = PlaneGeometry;
			// Only BackMaterial is set. The front face's triangle 0,1,2 has its normal pointing
			// outward to +Z, so only the inside walls render. Because the clamps keep the camera
			// inside the box, the camera always sees those walls.
			Plane.BackMaterial = new DiffuseMaterial(GlobalBrush);
			(Plane.BackMaterial as DiffuseMaterial).AmbientColor = Color.FromArgb(255, 200, 200, 200);

			//Add the Y-offset
			Plane.Transform = new Transform3DGroup();
			Transform3DGroup TransformAdd = Plane.Transform as Transform3DGroup;
			// AdjustY shifts the whole box vertically; the constructor passes 0.
			TransformAdd.Children.Add(new TranslateTransform3D(0, AdjustY, 0));

			Result.Content = Plane;
			return Result;
		}

		//Moves the camera forwards, based on distance
		public void MoveForward(double Distance)
		{
			// Normalizing the look direction makes Distance a true world distance; the initial
			// look vector (9.5, -5.3, -4) is about 11.6 long, so without it one step would be
			// about 11.6 times too far.
			Point3D CameraPosition = perspectiveCamera.Position;

			Vector3D LookDirection = perspectiveCamera.LookDirection;
			LookDirection.Normalize();

			// Each axis is clamped separately afterwards, so pressing into a wall or the floor
			// keeps the sideways part of the motion and slides along it.
			CameraPosition = CameraPosition + Distance * LookDirection;

			//Height check
			if (CameraPosition.Y < 1)
				CameraPosition.Y = 1;
			else if (CameraPosition.Y > 149)
				CameraPosition.Y = 149;

			//Horizontal check
			if (CameraPosition.X < -GridRadius + 1)
				CameraPosition.X = -GridRadius + 1;
			else if (CameraPosition.X > GridRadius - 1)
				CameraPosition.X = GridRadius - 1;

			//Vertical check
			if (CameraPosition.Z < -GridRadius + 1)
				CameraPosition.Z = -GridRadius + 1;
			else if (CameraPosition.Z > GridRadius - 1)
				CameraPosition.Z = GridRadius - 1;

			perspectiveCamera.Position = CameraPosition;
		}

		//Moves the camera backwards, based on distance
		public void MoveBackward(double Distance)
		{
			// Same as MoveForward with the step subtracted, under the same clamps.
			Point3D CameraPosition = perspectiveCamera.Position;

			Vector3D LookDirection = perspectiveCamera.LookDirection;
			LookDirection.Normalize();

			CameraPosition = CameraPosition - Distance * LookDirection;

			//Height check
			if (CameraPosition.Y < 1)
				CameraPosition.Y = 1;
			else if (CameraPosition.Y > 149)
				CameraPosition.Y = 149;

			//Horizontal check
			if (CameraPosition.X < -GridRadius + 1)
				CameraPosition.X = -GridRadius + 1;
			else if (CameraPosition.X > GridRadius - 1)
				CameraPosition.X = GridRadius - 1;

			//Vertical check
			if (CameraPosition.Z < -GridRadius + 1)
				CameraPosition.Z = -GridRadius + 1;
			else if (CameraPosition.Z > GridRadius - 1)
				CameraPosition.Z = GridRadius - 1;

			perspectiveCamera.Position = CameraPosition;
		}

		//Moves the camera left, based on distance
		public void StrafeLeft(double Distance)
		{
			Point3D CameraPosition = perspectiveCamera.Position;

			// Although named UpDirection, this holds Look × Up, the camera's right-hand vector.
			// For a look along -Z with up +Y it is +X, so subtracting it moves left.
			Vector3D UpDirection = Vector3D.CrossProduct(perspectiveCamera.LookDirection, perspectiveCamera.UpDirection);
			UpDirection.Normalize();

			CameraPosition = CameraPosition - Distance * UpDirection;

			//Height check
			if (CameraPosition.Y < 1)
				CameraPosition.Y = 1;
			else if (CameraPosition.Y > 149)
				CameraPosition.Y = 149;

			//Horizontal check
			if (CameraPosition.X < -GridRadius + 1)
				CameraPosition.X = -GridRadius + 1;
			else if (CameraPosition.X > GridRadius - 1)
				CameraPosition.X = GridRadius - 1;

			//Vertical check
			if (CameraPosition.Z < -GridRadius + 1)
				CameraPosition.Z = -GridRadius + 1;
			else if (CameraPosition.Z > GridRadius - 1)
				CameraPosition.Z = GridRadius - 1;

			perspectiveCamera.Position = CameraPosition;
		}

		//Moves the camera right, based on distance
		public void StrafeRight(double Distance)
		{
			Point3D CameraPosition = perspectiveCamera.Position;

			// Adds the same Look × Up vector that StrafeLeft subtracts, moving toward the camera's
			// right.
			Vector3D UpDirection = Vector3D.CrossProduct(perspectiveCamera.LookDirection, perspectiveCamera.UpDirection);
			UpDirection.Normalize();

			CameraPosition = CameraPosition + Distance * UpDirection;

			//Height check
			if (CameraPosition.Y < 1)
				CameraPosition.Y = 1;
			else if (CameraPosition.Y > 149)
				CameraPosition.Y = 149;

			//Horizontal check
			if (CameraPosition.X < -GridRadius + 1)
				CameraPosition.X = -GridRadius + 1;
			else if (CameraPosition.X > GridRadius - 1)
				CameraPosition.X = GridRadius - 1;

			//Vertical check
			if (CameraPosition.Z < -GridRadius + 1)
				CameraPosition.Z = -GridRadius + 1;
			else if (CameraPosition.Z > GridRadius - 1)
				CameraPosition.Z = GridRadius - 1;

			perspectiveCamera.Position = CameraPosition;
		}

		//Moves the orthographic views; moves up
		public void PanUp(double Distance)
		{
			// Moves along the camera's UpDirection without normalizing it; the three orthographic
			// cameras are built with unit up vectors.
			Point3D CameraPosition = (Viewport.Camera as OrthographicCamera).Position;

			Vector3D UpDirection = (Viewport.Camera as OrthographicCamera).UpDirection;

			// Panning scales with zoom: the default width 40 gives a multiplier of 2, so a
			// Distance of 1 moves 2 units, and a wider view pans proportionally farther.
			double Multiplier = GetOrthoWidth() / 20.0;

			CameraPosition = CameraPosition + Distance * UpDirection * Multiplier;

			//Height check
			if (CameraPosition.Y < 1)
				CameraPosition.Y = 1;
			else if (CameraPosition.Y > 149)
				CameraPosition.Y = 149;

			//Horizontal check
			if (CameraPosition.X < -GridRadius + 1)
				CameraPosition.X = -GridRadius + 1;
			else if (CameraPosition.X > GridRadius - 1)
				CameraPosition.X = GridRadius - 1;

			//Vertical check
			if (CameraPosition.Z < -GridRadius + 1)
				CameraPosition.Z = -GridRadius + 1;
			else if (CameraPosition.Z > GridRadius - 1)
				CameraPosition.Z = GridRadius - 1;

			(Viewport.Camera as OrthographicCamera).Position = CameraPosition;
		}

		//Moves the orthographic views; moves left
		public void PanLeft(double Distance)
		{
			Point3D CameraPosition = (Viewport.Camera as OrthographicCamera).Position;

			// Look × Up is the screen-right direction: +X for the front camera and +Z for the top
			// camera (look -Y, up +X). Subtracting it pans left.
			Vector3D RightDirection = Vector3D.CrossProduct((Viewport.Camera as OrthographicCamera).LookDirection, (Viewport.Camera as OrthographicCamera).UpDirection);

			double Multiplier = GetOrthoWidth() / 20.0;

			CameraPosition = CameraPosition - Distance * RightDirection * Multiplier;

			//Height check
			if (CameraPosition.Y < 1)
				CameraPosition.Y = 1;
			else if (CameraPosition.Y > 149)
				CameraPosition.Y = 149;

			//Horizontal check
			if (CameraPosition.X < -GridRadius + 1)
				CameraPosition.X = -GridRadius + 1;
			else if (CameraPosition.X > GridRadius - 1)
				CameraPosition.X = GridRadius - 1;

			//Vertical check
			if (CameraPosition.Z < -GridRadius + 1)
				CameraPosition.Z = -GridRadius + 1;
			else if (CameraPosition.Z > GridRadius - 1)
				CameraPosition.Z = GridRadius - 1;

			(Viewport.Camera as OrthographicCamera).Position = CameraPosition;
		}

		//Removes 3D models from the viewport, starting at the fifth child
		public void RemoveExtraVisuals(int HowMuch)
		{
			// Always removes at index 4, so each pass takes the next child after the first four as
			// later ones shift down. A HowMuch larger than the number of such children makes
			// RemoveAt throw.
			for (int ReduceChildren = 0; ReduceChildren < HowMuch; ReduceChildren++)
				Viewport.Children.RemoveAt(4);
		}

		//Adds empty 3D models to the viewport
		public void AddPlaceholderVisuals(int HowMuch)
		{
			// Each new child is an empty ModelVisual3D with no Content, appended at the end of
			// Viewport.Children.
			for (int ReduceChildren = 0; ReduceChildren < HowMuch; ReduceChildren++)
				Viewport.Children.Add(new ModelVisual3D());
		}

		//Preview port timer event
		//Continuously moves the camera
		void FrameTimer_Tick(object sender, EventArgs e)
		{
			// The timer stops itself here, so setting IsRunning to false is enough to end ticking.
			// Below, the keys are read independently each tick: W with D moves diagonally, W with
			// S cancels out, and the left mouse button also moves forward. The fast branch is
			// taken only when Shift is the sole modifier, so Shift with Ctrl moves at normal
			// speed.
			if (!IsRunning)
			{
				FrameTimer.Stop();
				return;
			}

			//Normal Speed
			if (Keyboard.Modifiers != ModifierKeys.Shift)
			{
				//Camera: Left
				if (Keyboard.IsKeyDown(Key.A))
					StrafeLeft(MoveIncrement);
				//Camera: Right
				if (Keyboard.IsKeyDown(Key.D))
					StrafeRight(MoveIncrement);
				//Camera: Forwards
				if (Keyboard.IsKeyDown(Key.W) || Mouse.LeftButton == MouseButtonState.Pressed)
					MoveForward(MoveIncrement);
				//Camera: Backwards
				if (Keyboard.IsKeyDown(Key.S))
					MoveBackward(MoveIncrement);
			}
			//Faster Speed
			else
			{
				//Camera: Left
				if (Keyboard.IsKeyDown(Key.A))
					StrafeLeft(MoveIncrement * FastModifier);
				//Camera: Right
				if (Keyboard.IsKeyDown(Key.D))
					StrafeRight(MoveIncrement * FastModifier);
				//Camera: Forwards
				if (Keyboard.IsKeyDown(Key.W) || Mouse.LeftButton == MouseButtonState.Pressed)
					MoveForward(MoveIncrement * FastModifier);
				//Camera: Backwards
				if (Keyboard.IsKeyDown(Key.S))
					MoveBackward(MoveIncrement * FastModifier);
			}
		}
	}
}
