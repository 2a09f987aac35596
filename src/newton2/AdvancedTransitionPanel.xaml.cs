/*
 * Lets the user shape a transition curve with up to six control-point sliders or a preset, and
 * draws it as a filled path. Choosing a point count shows or hides rows of label, slider and
 * numeric box. Every slider change reads all six sliders, copies them into the numeric boxes,
 * clears the preset selection, samples a polynomial of degree three to six picked by the count
 * index, and swaps the new path into CurveGrid. Picking a preset sets the count, the normalize
 * flag and then the slider values that the redraw reads.
 */
namespace newton2
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Interop;
	using System.Windows.Media;
	using System.Windows.Shapes;

public sealed partial class AdvancedTransitionPanel : Window
{
	private Window1 window1;
	private List<Component> knots;
	/// <summary>
	/// Half-transparent fill under the curve, in the same colour as the stroke brush.
	/// </summary>
	private SolidColorBrush mGraphBrush = new SolidColorBrush(Color.FromArgb(128, 57, 91, 255));
	private SolidColorBrush mLineBrush = new SolidColorBrush(Color.FromRgb(57, 91, 255));
	/// <summary>
	/// One label, slider and numeric box per control point, with index i holding point i+1. All
	/// three arrays must stay length six, because the count handler counts down from
	/// knotSliders.Length.
	/// </summary>
	private TextBlock[] knotLabels = new TextBlock[6];
	private Slider[] knotSliders = new Slider[6];
	private NumericUpDownMini[] knotTexts = new NumericUpDownMini[6];

	/// <summary>
	/// l is passed by ref, but only its current reference is kept in knots.
	/// </summary>
	public AdvancedTransitionPanel(Window1 i, ref List<Component> l)
	{
		this.InitializeComponent();
		// Puts a child in place for the first RemoveAt(3) in the redraw handler to remove.
		this.CurveGrid.Children.Add(new Control());  // kludge
		// Must run before the selections below, since the handlers those selections can raise
		// index the knot arrays.
		this.ConnectUIElements();

		this.PointCountBox.SelectedIndex = 0;
		this.PointSlider2.Value = 1.0;
		this.PointSlider3.Value = 1.0;

		this.window1 = i;
		this.knots = l;
	}

	private void ConnectUIElements()
	{
		this.knotLabels[0] = this.PointLabel1;
		this.knotLabels[1] = this.PointLabel2;
		this.knotLabels[2] = this.PointLabel3;
		this.knotLabels[3] = this.PointLabel4;
		this.knotLabels[4] = this.PointLabel5;
		this.knotLabels[5] = this.PointLabel6;
		this.knotSliders[0] = this.PointSlider1;
		this.knotSliders[1] = this.PointSlider2;
		this.knotSliders[2] = this.PointSlider3;
		this.knotSliders[3] = this.PointSlider4;
		this.knotSliders[4] = this.PointSlider5;
		this.knotSliders[5] = this.PointSlider6;
		this.knotTexts[0] = this.PointNumeric1;
		this.knotTexts[1] = this.PointNumeric2;
		this.knotTexts[2] = this.PointNumeric3;
		this.knotTexts[3] = this.PointNumeric4;
		this.knotTexts[4] = this.PointNumeric5;
		this.knotTexts[5] = this.PointNumeric6;
	}

	#region Graph drawing
	/// <summary>
	/// Samples 50 points of a cubic Bernstein curve whose first coefficient is fixed at 0, so Y
	/// starts at 0 and ends at p3y, and X runs from 0 to 1 in steps of 1/49. Example: p1y=0, p2y=1,
	/// p3y=1 at t=0.5 gives 3·1·0.5·0.25 + 0.125 = 0.375 + 0.125 = 0.5.
	/// </summary>
	private System.Windows.Point[] CalculateCubicCurve(double p1y, double p2y, double p3y, bool normalize)
	{
		System.Windows.Point[] pts = new System.Windows.Point[50];
		double t, s;
		double v = 0.0;

	 // compute line and find out where max value is at the same time
		int i;
		double z;
		for (i=0; i < 50; i++)
		{
			z = 0.0;
			t = i/49.0;
			s = 1.0 - t;

			// Zero coefficients are skipped; the sum is the same either way.
			if (p1y != 0.0)
				z += 3.0 * p1y * s*s * t;
			if (p2y != 0.0)
				z += 3.0 * p2y * s * t*t;
			if (p3y != 0.0)
				z += p3y * t*t*t;

			pts[i].X = t;
			pts[i].Y = z;
			// v starts at 0, so only positive samples are recorded. If none is above 0,
			// normalizing leaves the curve as is; otherwise the highest sample becomes exactly 1.
			if (z > v)
				v = z;
		}

	 // normalize if we are supposed to
		if (normalize && v > 0.0)
			for (i=0; i < 50; i++)
				pts[i].Y /= v;

		return pts;
	}

	/// <summary>
	/// Same sampling and normalization as the cubic version, with degree-four weights 4, 6, 4, 1 on
	/// p1y to p4y.
	/// </summary>
	private System.Windows.Point[] CalculateQuarticCurve(double p1y, double p2y, double p3y, double p4y, bool normalize)
	{
		System.Windows.Point[] pts = new System.Windows.Point[50];
		double t, s;
		double v = 0.0;

	 // compute line and find out where max value is at the same time
		int i;
		double z;
		for (i=0; i < 50; i++)
		{
			z = 0.0;
			t = i/49.0;
			s = 1.0 - t;

			if (p1y != 0.0)
				z += 4.0 * p1y * s*s*s * t;
			if (p2y != 0.0)
				z += 6.0 * p2y * s*s * t*t;
			if (p3y != 0.0)
				z += 4.0 * p3y * s * t*t*t;
			if (p4y != 0.0)
				z += p4y * t*t*t*t;

			pts[i].X = t;
			pts[i].Y = z;
			if (z > v)
				v = z;
		}

	 // normalize if we are supposed to
		if (normalize && v > 0.0)
			for (i=0; i < 50; i++)
				pts[i].Y /= v;

		return pts;
	}

	/// <summary>
	/// Same scheme at degree five, with weights 5, 10, 10, 5, 1.
	/// </summary>
	private System.Windows.Point[] CalculateQuinticCurve(double p1y, double p2y, double p3y, double p4y, double p5y, bool normalize)
	{
		System.Windows.Point[] pts = new System.Windows.Point[50];
		double t, s;
		double v = 0.0;

	 // compute line and find out where max value is at the same time
		int i;
		double z;
		for (i=0; i < 50; i++)
		{
			z = 0.0;
			t = i/49.0;
			s = 1.0 - t;

			if (p1y != 0.0)
				z += 5.0 * p1y * s*s*s*s * t;
			if (p2y != 0.0)
				z += 10.0 * p2y * s*s*s * t*t;
			if (p3y != 0.0)
				z += 10.0 * p3y * s*s * t*t*t;
			if (p4y != 0.0)
				z += 5.0 * p4y * s * t*t*t*t;
			if (p5y != 0.0)
				z += p5y * t*t*t*t*t;

			pts[i].X = t;
			pts[i].Y = z;
			if (z > v)
				v = z;
		}

	 // normalize if we are supposed to
		if (normalize && v > 0.0)
			for (i=0; i < 50; i++)
				pts[i].Y /= v;

		return pts;
	}

	/// <summary>
	/// Same scheme at degree six, with weights 6, 15, 20, 15, 6, 1.
	/// </summary>
	private System.Windows.Point[] CalculateSexticCurve(double p1y, double p2y, double p3y, double p4y, double p5y, double p6y, bool normalize)
	{
		System.Windows.Point[] pts = new System.Windows.Point[50];
		double t, s;
		double v = 0.0;

	 // compute line and find out where max value is at the same time
		int i;
		double z;
		for (i=0; i < 50; i++)
		{
			z = 0.0;
			t = i/49.0;
			s = 1.0 - t;

			if (p1y != 0.0)
				z += 6.0 * p1y * s*s*s*s*s * t;
			if (p2y != 0.0)
				z += 15.0 * p2y * s*s*s*s * t*t;
			if (p3y != 0.0)
				z += 20.0 * p3y * s*s*s * t*t*t;
			if (p4y != 0.0)
				z += 15.0 * p4y * s*s * t*t*t*t;
			if (p5y != 0.0)
				z += 6.0 * p5y * s * t*t*t*t*t;
			if (p6y != 0.0)
				z += p6y * t*t*t*t*t*t;

			pts[i].X = t;
			pts[i].Y = z;
			if (z > v)
				v = z;
		}

	 // normalize if we are supposed to
		if (normalize && v > 0.0)
			for (i=0; i < 50; i++)
				pts[i].Y /= v;

		return pts;
	}

	/// <summary>
	/// Hooked into the window's message loop. When desktop composition changes, the glass is
	/// applied again and the message is marked handled. Any other message leaves handled false and
	/// continues normally.
	/// </summary>
	private IntPtr WindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
	{
		switch (msg)
		{
			case 0x031E: // WM_DWMCOMPOSITIONCHANGED
				GlassHelper.ApplyGlassEffect(this);
				handled = true;
				break;
		}

	 // continue regular processing for this message
		return IntPtr.Zero;
	}

	/// <summary>
	/// Turns unit-square samples into a filled path in CurveGrid pixels. X is scaled by the grid's
	/// width and Y is flipped so 0 sits on the bottom edge: with h=100, Y=0.25 lands at 75. The
	/// input array is rewritten in place. The grid needs explicit Width and Height, since unset WPF
	/// sizes are NaN.
	/// </summary>
	private Path GeneratePolygonFromPoints(System.Windows.Point[] pts)
	{
		double w = this.CurveGrid.Width;
		double h = this.CurveGrid.Height;
		int i;
		int count = pts.Length;

		Path poly = new Path();
		poly.Stroke = this.mLineBrush;
		poly.StrokeThickness = 2.0;
		PathGeometry geom = new PathGeometry();
		PathFigure figure = new PathFigure();
		LineSegment segment;
		PathSegmentCollection segments = new PathSegmentCollection();
		PathFigureCollection figures = new PathFigureCollection();

		figure.IsClosed = false;
		for (i=0; i < count; i++)
		{
			pts[i].X *= w;
			pts[i].Y = h - pts[i].Y*h;

			segment = new LineSegment();
			segment.Point = pts[i];

			if (i == 0) // we can't use the start of a figure as a segment
				figure.StartPoint = pts[0];
			else segments.Add(segment);
		}
		// An unstroked segment to the bottom-right corner bounds the fill, so the area under the
		// curve is shaded without drawing a visible edge there.
		segments.Add(new LineSegment(new System.Windows.Point(w, h), false));
		figure.Segments = segments;
		figures.Add(figure);
		geom.Figures = figures;

		poly.Data = geom;
		poly.Fill = this.mGraphBrush;

		return poly;
	}

	/// <summary>
	/// Solves x + (tension/2π)·sin(2πx) = goal for x with three steps of x -= f(x)/f'(x), starting
	/// from goal. Example: goal 0.25 and tension 0.5 give f ≈ 0.0796 and f' = 1, so x ≈ 0.170 after
	/// the first step. Goal 0.5 stays at 0.5, because the sine there is 0.
	/// </summary>
	private double HalleysMethod(double goal, double tension)
	{
	// perform a couple of iterations of Halley's method
		if (tension == 0.0)
			return goal;

		const int iterations = 3;
		double Xn, Xpn;
		int i;
		double current = goal;
		for (i=0; i < iterations; i++)
		{
			Xn = current + (tension/(2*Math.PI))*Math.Sin(2*Math.PI*current) - goal;
			Xpn = 1.0 + tension*Math.Cos(2*Math.PI*current);
			current -= Xn / Xpn;
		}

		return current;
	}
	#endregion

	/// <summary>
	/// Applies glass once the native handle exists, and hooks WindowProc only when a handle came
	/// back, so later composition changes apply it again.
	/// </summary>
	private void AdvancedTransitionPanelWindowSourceInitialized(object sender, System.EventArgs e)
	{
		IntPtr hwnd = GlassHelper.ApplyGlassEffect(this);
		if (hwnd != IntPtr.Zero)
			HwndSource.FromHwnd(hwnd).AddHook(new HwndSourceHook(this.WindowProc));
	}

	/// <summary>
	/// Lets the window be dragged from any point. DragMove requires the left button to be held,
	/// which this event ensures.
	/// </summary>
	private void AdvancedTransitionPanelMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		this.DragMove();
	}

	/// <summary>
	/// Shows rows for the chosen count and removes the rest. Choosing 4 labels rows 0–3 as (1,4) to
	/// (4,4), adds any that PointsGrid lacks, then removes rows 5 and 4. The Contains checks matter
	/// because adding an element that already has a parent throws. Content must be a string holding
	/// an integer from 0 to 6, or the cast, the parse or the indexing throws.
	/// </summary>
	private void KnotBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		ComboBoxItem elem = this.PointCountBox.SelectedItem as ComboBoxItem;
		if (elem == null)
			return;

		int val = int.Parse((string)elem.Content);

		int i;
		for (i=0; i < val; i++)
		{
			this.knotLabels[i].Text = String.Format("({0},{1})", i+1, val);
			if (this.PointsGrid.Children.Contains(this.knotLabels[i]) == false)
				this.PointsGrid.Children.Add(this.knotLabels[i]);
			if (this.PointsGrid.Children.Contains(this.knotSliders[i]) == false)
				this.PointsGrid.Children.Add(this.knotSliders[i]);
			if (this.PointsGrid.Children.Contains(this.knotTexts[i]) == false)
				this.PointsGrid.Children.Add(this.knotTexts[i]);
		}

		for (i = this.knotSliders.Length-1; i > (val-1); i--)
		{
			if (this.PointsGrid.Children.Contains(this.knotLabels[i]) == true)
				this.PointsGrid.Children.Remove(this.knotLabels[i]);
			if (this.PointsGrid.Children.Contains(this.knotSliders[i]) == true)
				this.PointsGrid.Children.Remove(this.knotSliders[i]);
			if (this.PointsGrid.Children.Contains(this.knotTexts[i]) == true)
				this.PointsGrid.Children.Remove(this.knotTexts[i]);
		}
	}

	/// <summary>
	/// Reads all six sliders whatever the count. The count index picks the degree (0 cubic through
	/// 3 sextic, anything else cubic), so sliders past that degree are read but not used.
	/// </summary>
	private void RoutedPropertyChangedDouble(object sender, RoutedPropertyChangedEventArgs<double> e)
	{
		double p1y = this.PointSlider1.Value;
		double p2y = this.PointSlider2.Value;
		double p3y = this.PointSlider3.Value;
		double p4y = this.PointSlider4.Value;
		double p5y = this.PointSlider5.Value;
		double p6y = this.PointSlider6.Value;

	 // Set the mini-versions as well
		this.PointNumeric1.ValueNoEvent = p1y;
		this.PointNumeric2.ValueNoEvent = p2y;
		this.PointNumeric3.ValueNoEvent = p3y;
		this.PointNumeric4.ValueNoEvent = p4y;
		this.PointNumeric5.ValueNoEvent = p5y;
		this.PointNumeric6.ValueNoEvent = p6y;

		// A slider change clears any chosen preset, and KnotListSelectionChanged returns early on
		// the resulting -1.
		if (this.PresetBox.SelectedIndex != -1)
			this.PresetBox.SelectedIndex = -1;

		System.Windows.Point[] pts;
		// IsChecked is nullable, and .Value throws if the box is in the indeterminate state.
		bool normalize = this.NormalizeCheck.IsChecked.Value;
		switch (this.PointCountBox.SelectedIndex)
		{
			case 0:
				pts = this.CalculateCubicCurve(p1y, p2y, p3y, normalize);
				break;
			case 1:
				pts = this.CalculateQuarticCurve(p1y, p2y, p3y, p4y, normalize);
				break;
			case 2:
				pts = this.CalculateQuinticCurve(p1y, p2y, p3y, p4y, p5y, normalize);
				break;
			case 3:
				pts = this.CalculateSexticCurve(p1y, p2y, p3y, p4y, p5y, p6y, normalize);
				break;
			default:
				pts = this.CalculateCubicCurve(p1y, p2y, p3y, normalize);
				break;
		}

		// Index 3 is taken to be the previous curve or the constructor's placeholder, because each
		// new path is appended after the removal. Adding other children to CurveGrid would shift
		// that index.
		this.CurveGrid.Children.RemoveAt(3);
		this.CurveGrid.Children.Add(this.GeneratePolygonFromPoints(pts));
	}

	/// <summary>
	/// Applies a preset. Slider 1 is always set to 0, and p1y to p5y go to sliders 2 to 6, shifted
	/// by one. Example: smooth step picks index 2 (quintic) with sliders 0,0,1,1,1,0, giving 10s²t³
	/// + 5st⁴ + t⁵, which is 0.3125 + 0.15625 + 0.03125 = 0.5 at t=0.5.
	/// </summary>
	private void KnotListSelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		int type = this.PresetBox.SelectedIndex;
		if (type < 0)
			return;
		// Stops this routed selection change from bubbling further up the element tree.
		e.Handled = true;

	 // Set default knot values
		double 	p1y = 0.0, p2y = 0.0, p3y = 0.0, p4y = 0.0, p5y = 0.0;
		bool	normalize	= false;
		int		knotindex	= 0;
		switch (type)
		{
			case 0: // linear
				p1y = 1.0;
				p2y = 1.0;
				break;
			case 1: // smooth step
				p2y = 1.0;
				p3y = 1.0;
				p4y = 1.0;
				knotindex = 2;
				break;
			case 2: // quadratic
				p1y = 1.0;
				normalize = true;
				knotindex = 1;
				break;
			case 3: // sinusoidal
				p2y = 1.0;
				normalize = true;
				knotindex = 3;
				break;
		}

		// Count and normalize are set before the sliders, so the redraw that reads the slider
		// values uses the new degree and flag.
		this.PointCountBox.SelectedIndex = knotindex;
		this.NormalizeCheck.IsChecked = normalize;

		this.PointSlider1.Value		= 0.0;
		this.PointSlider2.Value	= p1y;
		this.PointSlider3.Value	= p2y;
		this.PointSlider4.Value		= p3y;
		this.PointSlider5.Value		= p4y;
		this.PointSlider6.Value		= p5y;
 }
}
}
