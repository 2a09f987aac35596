/*
 * A modal dialog for editing one transition curve of a section. Center, tension and blending
 * sliders plus four shape modes drive a preview plot, and the values are written straight into the
 * shared list of Component sections. ShowTransition loads values through the setters, writes them
 * once, then shows the dialog. After that, every slider or mode change goes through ValueChanged,
 * which converts slider positions to parameters, samples the chosen shape after warping x through
 * FindT and FindTFullWave, redraws the preview and writes back while the window is visible.
 * Closing is turned into hiding, so the same instance can be shown again.
 */
using System.Runtime;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using System;
using System.Collections.Generic;
using System.Windows.Interop;

using System.Windows.Threading;
using Microsoft.Win32;

namespace newton2
{
	public sealed partial class TimewarpTransition : Window, System.Windows.Markup.IComponentConnector
	{
		#region Instance Fields
		/// <summary>
		/// Warp strength passed to FindT; it is the center slider divided by 66.7 and is written to
		/// Shift.
		/// </summary>
		private double center;
		/// <summary>
		/// Warp strength passed to FindTFullWave; it is the tension slider divided by 75 and is
		/// written to Skew.
		/// </summary>
		private double tension;
		/// <summary>
		/// Weight of the bump curve in Mixed mode, 0..2 from the slider, written to Scale.
		/// </summary>
		private double blending;
		/// <summary>
		/// Section index and keyframe index saved by ShowTransition, so slider changes write back
		/// to the same place.
		/// </summary>
		private int sectionIndex;
		private int trackIndex;
		private double centerMaximum;
		/// <summary>
		/// Last sampled preview curve. DrawPath rescales these points in place, so after drawing
		/// they hold pixel coordinates rather than 0..1 values.
		/// </summary>
		private Point[] points;
		/// <summary>
		/// Assigned only by the linear, easeIn, easeOut and easeInOut handlers; read by
		/// ValueChanged, DrawPath and the writers.
		/// </summary>
		private Alignment transitionKind;
		private CurveKind curveKind;
		/// <summary>
		/// The list reference is stored, so the writers below change the caller's sections
		/// directly.
		/// </summary>
		internal List<Component> Tracks;
		private Window1 owner;
		/// <summary>
		/// Holds BlendingPanel while it is out of OptionsGrid, so easeInOut can put it back.
		/// </summary>
		private Grid detachedPanel;
		/// <summary>
		/// Half-transparent version of the stroke colour, used to fill the area between the curve
		/// and its baseline.
		/// </summary>
		private SolidColorBrush fillBrush = new SolidColorBrush(Color.FromArgb(128, 57, 91, 255));
		private SolidColorBrush strokeBrush = new SolidColorBrush(Color.FromRgb(57, 91, 255));
		#endregion

		public TimewarpTransition(Window1 mw, ref List<Component> sh)
		{
			this.InitializeComponent();
			// Placeholder for the preview slot. ValueChanged always removes the child at index 3
			// before adding a new path, so a child must already be there.
			this.PlotGrid.Children.Add(new System.Windows.Controls.Control());
			this.centerMaximum = this.CenterSlider.Maximum;
			this.owner = mw;
			this.Tracks = sh;
			this.detachedPanel = this.BlendingPanel;
			// The blending controls start detached; only Mixed mode brings them back.
			this.OptionsGrid.Children.Remove(this.detachedPanel);
		}

		public double GetCenter()
		{
			return this.center;
		}

		public void SetCenter(double chk)
		{
			this.center = chk;
			// The slider coerces the value to its range and raises ValueChanged when the value
			// differs, which sets center back to Value / 66.7; 0.3 becomes 20.01 and then 0.3
			// again.
			this.CenterSlider.Value = chk * 66.7;
		}

		public double GetTension()
		{
			return this.tension;
		}

		public void SetTension(double chk)
		{
			this.tension = chk;
			// Example: 0.4 gives slider 30, which ValueChanged divides by 75 back to 0.4.
			this.TensionSlider.Value = chk * 75.0;
		}

		public double GetBlending()
		{
			return this.blending;
		}

		public void SetBlending(double chk)
		{
			this.blending = chk;
			// Inverse of ValueChanged's (v + 50) / 50: blending 1.0 gives slider 0, and 2.0 gives
			// 50.
			this.BlendingSlider.Value = chk * 50.0 - 50.0;
		}

		public Alignment GetTransitionKind()
		{
			return this.transitionKind;
		}

		public void SetTransitionKind(Alignment inout)
		{
			Alignment inOutOptions = inout;
			Alignment inOutOptions2 = inOutOptions;
			// transitionKind is not assigned here. It changes only when a mode handler runs, so
			// this relies on checking a radio raising one. A value outside these four cases checks
			// nothing.
			switch (inOutOptions2)
			{
				case Alignment.Quintic:
					this.FirstModeRadio.IsChecked = true;
					break;
				case Alignment.Bump:
					this.SecondModeRadio.IsChecked = true;
					break;
				case Alignment.Sinusoidal:
					this.ThirdModeRadio.IsChecked = true;
					break;
				case Alignment.Mixed:
					this.FourthModeRadio.IsChecked = true;
					break;
			}
		}

		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// On message 798 the glass effect is reapplied and the message marked handled; other
			// messages are left unhandled with a zero result.
			if (msg == 798)
			{
				GlassHelper.ApplyGlassEffect(this);
				handled = true;
			}
			return IntPtr.Zero;
		}

		private Path DrawPath(Point[] pts)
		{
			double width = this.PlotGrid.Width;
			double height = this.PlotGrid.Height;
			int num = pts.Length;
			Path result = new Path();
			result.Stroke = this.strokeBrush;
			result.StrokeThickness = 2.0;
			PathGeometry pathGeometry = new PathGeometry();
			PathFigure pathFigure = new PathFigure();
			PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
			PathFigureCollection pathFigureCollection = new PathFigureCollection();
			pathFigure.IsClosed = false;
			for (int i = 0; i < num; i++)
			{
				// Maps unit coordinates to pixels in place. x scales by width, and y is flipped so
				// 0 is at the bottom; with height 200, y 0.25 becomes 150.
				pts[i].X *= width;
				pts[i].Y = height - pts[i].Y * height;
				LineSegment lineSegment = new LineSegment();
				lineSegment.Point = pts[i];
				// The first point starts the figure and only the rest become segments, so a
				// one-point input draws no line.
				if (i == 0)
				{
					pathFigure.StartPoint = pts[0];
				}
				else
				{
					pathSegmentCollection.Add(lineSegment);
				}
			}
			// Unstroked edge to the right-hand baseline: the bottom for the three unit shapes, and
			// mid-height for Mixed, whose curve is centred on 0.5. The open figure is filled as if
			// closed back to its start.
			if (this.transitionKind != Alignment.Mixed)
			{
				pathSegmentCollection.Add(new LineSegment(new Point(width, height), false));
			}
			else
			{
				pathSegmentCollection.Add(new LineSegment(new Point(width, 0.5 * height), false));
			}
			pathFigure.Segments = pathSegmentCollection;
			pathFigureCollection.Add(pathFigure);
			pathGeometry.Figures = pathFigureCollection;
			result.Data = pathGeometry;
			result.Fill = this.fillBrush;
			return result;
		}

		private Point[] PtsLinear(double c, double t)
		{
			Point[] array = new Point[60];
			for (int i = 0; i < 60; i++)
			{
				// Sixty samples at x = i/59, covering 0..1 inclusive. Each x is warped by FindT
				// with c and then by FindTFullWave with t before the shape is evaluated.
				double num = (double)i / 59.0;
				double num2 = this.FindT(num, c);
				double num3 = this.FindTFullWave(num2, t);
				array[i].X = num;
				// Quintic 6u^5 - 15u^4 + 10u^3 gives 0 at u=0, 0.5 at u=0.5 and 1 at u=1, with
				// zero slope at both ends.
				array[i].Y = num3 * num3 * num3 * (num3 * (6.0 * num3 - 15.0) + 10.0);
			}
			return array;
		}

		private Point[] PtsEaseIn(double c, double t)
		{
			Point[] array = new Point[60];
			for (int i = 0; i < 60; i++)
			{
				double num = (double)i / 59.0;
				double num2 = this.FindT(num, c);
				double num3 = this.FindTFullWave(num2, t);
				array[i].X = num;
				// Equals 64u^3(1-u)^3, a bump that is 0 at both ends and reaches 1 at u=0.5 (64 ×
				// 1/8 × 1/8).
				array[i].Y = 64.0 * num3 * num3 * (1.0 - 2.0 * num3 + num3 * num3) * (num3 - num3 * num3);
			}
			return array;
		}

		private Point[] PtsEaseOut(double c, double t)
		{
			Point[] array = new Point[60];
			for (int i = 0; i < 60; i++)
			{
				double num = (double)i / 59.0;
				double num2 = this.FindT(num, c);
				double num3 = this.FindTFullWave(num2, t);
				// Equals 0.5 - 0.5cos(2πu), a raised cosine going 0, 1, 0 as u runs 0, 0.5, 1.
				double num4 = 0.5 + 0.5 * Math.Sin(num3 * 2.0 * Math.PI - 1.5707963267948966);
				array[i].X = num;
				// s(1.5 - 0.5s²) keeps 0 and 1 fixed (s=1 gives 1.5 - 0.5 = 1) and flattens the
				// peak.
				array[i].Y = num4 * (1.5 - 0.5 * num4 * num4);
			}
			return array;
		}

		private Point[] PtsEaseInOut(double c, double t, double weight)
		{
			double maxVal = 0.0;
			Point[] array = new Point[100];
			for (int i = 0; i < 100; i++)
			{
				double num = (double)i / 99.0;
				double num2 = this.FindT(num, c);
				double num3 = this.FindTFullWave(num2, t);
				// Blends the quintic with weight (1 - weight) and the bump with weight: blending 0
				// gives the pure quintic, 1 the pure bump, and 2 twice the bump minus the quintic.
				double num4 = num3 * num3 * num3 * (num3 * (6.0 * num3 - 15.0) + 10.0) * (1.0 - weight);
				num4 += weight * 64.0 * num3 * num3 * (1.0 - 2.0 * num3 + num3 * num3) * (num3 - num3 * num3);
				array[i].X = num;
				array[i].Y = num4;
				maxVal = Math.Max(maxVal, num4);
			}
			// Dividing by twice the peak and adding 0.5 puts the peak at 1 and zero at 0.5,
			// matching DrawPath's mid-height baseline. The pure bump runs 0.5 at the ends and 1 in
			// the middle.
			maxVal *= 2.0;
			for (int j = 0; j < 100; j++)
			{
				array[j].Y /= maxVal;
				array[j].Y += 0.5;
			}
			return array;
		}

		private double FindT(double x, double diffi)
		{
			// Zero strength is the identity map.
			if (diffi == 0.0)
			{
				return x;
			}
			// Solves u + (diffi/π)·sin(πu) = x with three Newton steps from u = x, using
			// derivative 1 + diffi·cos(πu). x = 0 and 1 stay fixed because sin is 0 there.
			// Example: x = 0.5 and diffi = 0.75 give a first step of 0.5 - 0.2387/1 ≈ 0.261.
			double num = x;
			for (int i = 0; i < 3; i++)
			{
				double num2 = num + diffi / Math.PI * Math.Sin(Math.PI * num) - x;
				double num3 = 1.0 + diffi * Math.Cos(Math.PI * num);
				num -= num2 / num3;
			}
			return num;
		}

		private double FindTFullWave(double x, double diffi)
		{
			if (diffi == 0.0)
			{
				return x;
			}
			// Same Newton solve over a full sine period, u + (diffi/2π)·sin(2πu) = x. Here x = 0,
			// 0.5 and 1 all stay fixed, so samples shift within each half but the midpoint does
			// not move.
			double num = x;
			for (int i = 0; i < 3; i++)
			{
				double num2 = num + diffi / (2.0 * Math.PI) * Math.Sin(2.0 * Math.PI * num) - x;
				double num3 = 1.0 + diffi * Math.Cos(2.0 * Math.PI * num);
				num -= num2 / num3;
			}
			return num;
		}

		internal void ShowTransition(Alignment style, CurveKind kind, double center, double tension, double blending, int section, int track)
		{
			// The mode is set first, so slider changes raised by the setters below already sample
			// the right shape.
			this.SetTransitionKind(style);
			this.curveKind = kind;
			this.SetCenter(center);
			this.SetTension(tension);
			this.SetBlending(blending);
			this.sectionIndex = section;
			this.trackIndex = track;
			// The window is not visible yet, so ValueChanged wrote nothing during the setters;
			// this writes the loaded values once before the dialog opens.
			this.WriteToTrack(section, track, true);
			base.Owner = this.owner;
			// Blocks until the window is hidden; window_Closing hides instead of closing, so the
			// instance can be reused.
			base.ShowDialog();
		}

		/// <summary>
		/// write false skips both the write-back and the timeline refresh. curveKind picks which
		/// record of the section receives the values. t is read only for text sections.
		/// </summary>
		private void WriteToTrack(int s, int t, bool write)
		{
			if (!write)
			{
				return;
			}
			switch (this.curveKind)
			{
				case CurveKind.First:
					this.WriteFirstTrack(s, t);
					break;
				case CurveKind.Second:
					this.WriteSecondTrack(s, t);
					break;
				case CurveKind.Third:
					this.WriteThirdTrack(s, t);
					break;
			}
			// Runs whenever write is true, even if curveKind matched no case and nothing was
			// stored.
			this.owner.RefreshSections(ref this.Tracks, s, this.owner.PixelScale);
		}

		/// <summary>
		/// Every write also sets Kind to Transcendental. Section kinds outside this switch receive
		/// nothing.
		/// </summary>
		private void WriteFirstTrack(int s, int t)
		{
			switch (this.Tracks[s].Kind)
			{
				case Priority.nodePressure:
					this.Tracks[s].SingleZone.Roll.Shift = this.center;
					this.Tracks[s].SingleZone.Roll.Skew = this.tension;
					this.Tracks[s].SingleZone.Roll.Scale = this.blending;
					this.Tracks[s].SingleZone.Roll.Style = this.transitionKind;
					this.Tracks[s].SingleZone.Roll.Kind = ItemKind.Transcendental;
					break;
				// Only this case uses t, as the keyframe index into the first track; the other
				// kinds ignore it.
				case Priority.nodeForce:
					this.Tracks[s].MultiZone.FirstTrack.Keyframes[t].Key.Shift = this.center;
					this.Tracks[s].MultiZone.FirstTrack.Keyframes[t].Key.Skew = this.tension;
					this.Tracks[s].MultiZone.FirstTrack.Keyframes[t].Key.Scale = this.blending;
					this.Tracks[s].MultiZone.FirstTrack.Keyframes[t].Key.Style = this.transitionKind;
					this.Tracks[s].MultiZone.FirstTrack.Keyframes[t].Key.Kind = ItemKind.Transcendental;
					break;
				case Priority.bar:
					this.Tracks[s].Straight.Roll.Shift = this.center;
					this.Tracks[s].Straight.Roll.Skew = this.tension;
					this.Tracks[s].Straight.Roll.Scale = this.blending;
					this.Tracks[s].Straight.Roll.Style = this.transitionKind;
					this.Tracks[s].Straight.Roll.Kind = ItemKind.Transcendental;
					break;
				case Priority.curveBar:
					this.Tracks[s].Curved.Roll.Shift = this.center;
					this.Tracks[s].Curved.Roll.Skew = this.tension;
					this.Tracks[s].Curved.Roll.Scale = this.blending;
					this.Tracks[s].Curved.Roll.Style = this.transitionKind;
					this.Tracks[s].Curved.Roll.Kind = ItemKind.Transcendental;
					break;
			}
		}

		private void WriteSecondTrack(int s, int t)
		{
			// Only the two node kinds have this record; bar and curveBar sections receive nothing.
			switch (this.Tracks[s].Kind)
			{
				case Priority.nodePressure:
					this.Tracks[s].SingleZone.Normal.Shift = this.center;
					this.Tracks[s].SingleZone.Normal.Skew = this.tension;
					this.Tracks[s].SingleZone.Normal.Scale = this.blending;
					this.Tracks[s].SingleZone.Normal.Style = this.transitionKind;
					this.Tracks[s].SingleZone.Normal.Kind = ItemKind.Transcendental;
					break;
				case Priority.nodeForce:
					this.Tracks[s].MultiZone.SecondTrack.Keyframes[t].Key.Shift = this.center;
					this.Tracks[s].MultiZone.SecondTrack.Keyframes[t].Key.Skew = this.tension;
					this.Tracks[s].MultiZone.SecondTrack.Keyframes[t].Key.Scale = this.blending;
					this.Tracks[s].MultiZone.SecondTrack.Keyframes[t].Key.Style = this.transitionKind;
					this.Tracks[s].MultiZone.SecondTrack.Keyframes[t].Key.Kind = ItemKind.Transcendental;
					break;
			}
		}

		private void WriteThirdTrack(int s, int t)
		{
			// As in WriteSecondTrack, bar and curveBar sections are left untouched.
			switch (this.Tracks[s].Kind)
			{
				case Priority.nodePressure:
					this.Tracks[s].SingleZone.Lateral.Shift = this.center;
					this.Tracks[s].SingleZone.Lateral.Skew = this.tension;
					this.Tracks[s].SingleZone.Lateral.Scale = this.blending;
					this.Tracks[s].SingleZone.Lateral.Style = this.transitionKind;
					this.Tracks[s].SingleZone.Lateral.Kind = ItemKind.Transcendental;
					break;
				case Priority.nodeForce:
					this.Tracks[s].MultiZone.ThirdTrack.Keyframes[t].Key.Shift = this.center;
					this.Tracks[s].MultiZone.ThirdTrack.Keyframes[t].Key.Skew = this.tension;
					this.Tracks[s].MultiZone.ThirdTrack.Keyframes[t].Key.Scale = this.blending;
					this.Tracks[s].MultiZone.ThirdTrack.Keyframes[t].Key.Style = this.transitionKind;
					this.Tracks[s].MultiZone.ThirdTrack.Keyframes[t].Key.Kind = ItemKind.Transcendental;
					break;
			}
		}

		/// <summary>
		/// Rebuilds the preview and writes the values back on every slider move. Center is the
		/// slider divided by 66.7, so the -50..50 range gives about ±0.75. Tension is divided by
		/// 75, giving about ±0.667. Blending maps -50..50 onto 0..2, and slider 0 gives 1.0. These
		/// ranges keep the Newton denominators in FindT and FindTFullWave at 0.25 or above.
		/// </summary>
		private void ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			this.center = this.CenterSlider.Value / 66.7;
			this.tension = this.TensionSlider.Value / 75.0;
			this.blending = (this.BlendingSlider.Value + 50.0) / 50.0;
			// The boxes' own change handlers set the sliders, so these writes use ValueNoEvent
			// rather than Value.
			this.CenterNumeric.ValueNoEvent = this.CenterSlider.Value;
			this.TensionNumeric.ValueNoEvent = this.TensionSlider.Value;
			this.BlendingNumeric.ValueNoEvent = this.BlendingSlider.Value;
			// A mode outside these cases keeps the previous points.
			switch (this.transitionKind)
			{
				case Alignment.Quintic:
					this.points = this.PtsLinear(this.center, this.tension);
					break;
				case Alignment.Bump:
					this.points = this.PtsEaseIn(this.center, this.tension);
					break;
				case Alignment.Sinusoidal:
					this.points = this.PtsEaseOut(this.center, this.tension);
					break;
				case Alignment.Mixed:
					this.points = this.PtsEaseInOut(this.center, this.tension, this.blending);
					break;
			}
			// Replaces the previous preview path, which sits at child index 3.
			this.PlotGrid.Children.RemoveAt(3);
			this.PlotGrid.Children.Add(this.DrawPath(this.points));
			// Writes back only while the dialog is shown.
			this.WriteToTrack(this.sectionIndex, this.trackIndex, this.IsVisible);
		}

		private void numCenter_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			// Moves the slider, and the slider's ValueChanged recomputes, redraws and writes back.
			this.CenterSlider.Value = (double)this.CenterNumeric.Value;
		}

		private void numTension_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			this.TensionSlider.Value = (double)this.TensionNumeric.Value;
		}

		private void numBlending_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			this.BlendingSlider.Value = (double)this.BlendingNumeric.Value;
		}

		private void DragWindow(object sender, MouseButtonEventArgs e)
		{
			base.DragMove();
		}

		private void ResetCenter(object sender, MouseButtonEventArgs e)
		{
			// Animates from the current position to 0 over 250 ms, then sets the base value to 0.
			// FillBehavior.Stop drops the animated value at the end and leaves that base. Each
			// animated step raises ValueChanged, so the preview follows.
			DoubleAnimation doubleAnimation = new DoubleAnimation(this.CenterSlider.Value, 0.0, new Duration(TimeSpan.FromMilliseconds(250.0)), FillBehavior.Stop);
			this.CenterSlider.BeginAnimation(RangeBase.ValueProperty, doubleAnimation, HandoffBehavior.SnapshotAndReplace);
			this.CenterSlider.Value = 0.0;
		}

		private void ResetTension(object sender, MouseButtonEventArgs e)
		{
			DoubleAnimation doubleAnimation = new DoubleAnimation(this.TensionSlider.Value, 0.0, new Duration(TimeSpan.FromMilliseconds(250.0)), FillBehavior.Stop);
			this.TensionSlider.BeginAnimation(RangeBase.ValueProperty, doubleAnimation, HandoffBehavior.SnapshotAndReplace);
			this.TensionSlider.Value = 0.0;
		}

		private void linear(object sender, RoutedEventArgs e)
		{
			this.transitionKind = Alignment.Quintic;
			// ValueChanged ignores its arguments, so nulls are passed.
			this.ValueChanged(null, null);
		}

		private void easeIn(object sender, RoutedEventArgs e)
		{
			this.transitionKind = Alignment.Bump;
			this.ValueChanged(null, null);
		}

		private void easeOut(object sender, RoutedEventArgs e)
		{
			this.transitionKind = Alignment.Sinusoidal;
			this.ValueChanged(null, null);
		}

		private void window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;
			// The close is cancelled and Hide is queued to run after this handler returns, so the
			// window stays alive for the next ShowTransition.
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(this.HideAfterClosing));
		}

		private void window_SourceInitialized(object sender, EventArgs e)
		{
			// The message hook is added only when ApplyGlassEffect returns a non-zero handle.
			IntPtr intPtr = GlassHelper.ApplyGlassEffect(this);
			if (intPtr != IntPtr.Zero)
			{
				HwndSource.FromHwnd(intPtr).AddHook(new HwndSourceHook(this.WndProc));
			}
		}

		private void easeInOut(object sender, RoutedEventArgs e)
		{
			this.transitionKind = Alignment.Mixed;
			// Enables the blending controls and redraws, then puts the panel back at position 2 of
			// OptionsGrid.
			this.BlendingSlider.IsEnabled = true;
			this.BlendingNumeric.IsEnabled = true;
			this.BlendingLabel.IsEnabled = true;
			this.ValueChanged(null, null);
			this.OptionsGrid.Children.Insert(2, this.detachedPanel);
		}

		private void easeInOutDisable(object sender, RoutedEventArgs e)
		{
			this.BlendingSlider.IsEnabled = false;
			this.BlendingNumeric.IsEnabled = false;
			this.BlendingLabel.IsEnabled = false;
			// BlendingPanel is re-read before removal, so detachedPanel is the same panel
			// easeInOut reinserts.
			this.detachedPanel = this.BlendingPanel;
			this.OptionsGrid.Children.Remove(this.detachedPanel);
		}

		private void ResetBlending(object sender, MouseButtonEventArgs e)
		{
			DoubleAnimation doubleAnimation = new DoubleAnimation(this.BlendingSlider.Value, 0.0, new Duration(TimeSpan.FromMilliseconds(250.0)), FillBehavior.Stop);
			// Slider 0 means blending 1.0.
			this.BlendingSlider.BeginAnimation(RangeBase.ValueProperty, doubleAnimation, HandoffBehavior.SnapshotAndReplace);
			this.BlendingSlider.Value = 0.0;
		}

		private void HideAfterClosing()
		{
			// Runs from the dispatcher queue after window_Closing; ShowDialog returns once the
			// window is hidden.
			base.Hide();
		}
	}
}
