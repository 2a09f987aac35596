/*
 * Unit-conversion window for length, speed and angle, plus a car-queue length estimate. Each
 * TextChanged handler parses its own box, rounds the converted values to three places and writes
 * them into the partner boxes. Those writes raise the partners' handlers, and the shared
 * LinearLock flag makes those nested calls do nothing, so the box being typed in is not rewritten.
 * Closing is cancelled and the owner's toggle unchecked instead, and RequestHide lets other
 * threads hide the panel through the dispatcher.
 */
namespace newton2
{
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Interop;
	using System.Windows.Threading;


public sealed partial class ConversionPanel : Window
{
	/// <summary>
	/// True while a handler is writing boxes. One flag guards all three groups.
	/// </summary>
	private bool LinearLock;

	public ConversionPanel()
	{
		this.InitializeComponent();
	}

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

	#region Thread entry points
	/// <summary>
	/// Queues Hide on the application's dispatcher, so it runs on the UI thread whichever thread
	/// calls it. BeginInvoke returns without waiting.
	/// </summary>
	internal void RequestHide()
	{
		Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(Process));
	}
	#endregion

	private void FeetToMetersChanged(object sender, TextChangedEventArgs e)
	{
		if (this.LinearLock == false)
		{
			this.LinearLock = true;
			double s;
			// Text that does not parse leaves s at 0, so the other box shows 0. Parsing and
			// ToString both follow the current culture.
			double.TryParse(this.FeetBox.Text, out s);
			// 10 ft gives 3.048 m.
			this.MetersBox.Text = Math.Round(0.3048 * s, 3).ToString();
			this.LinearLock = false;
		}
	}

	private void MetersToFeetChanged(object sender, TextChangedEventArgs e)
	{
		if (this.LinearLock == false)
		{
			this.LinearLock = true;
			double s;
			double.TryParse(this.MetersBox.Text, out s);
			this.FeetBox.Text = Math.Round(s / 0.3048, 3).ToString();
			this.LinearLock = false;
		}
	}

	private void MilesToKMChanged(object sender, TextChangedEventArgs e)
	{
		if (this.LinearLock == false)
		{
			this.LinearLock = true;
			double m;
			double.TryParse(this.MphBox.Text, out m);
			// 60 mph gives 96.561 km/h and 26.822 m/s.
			this.KmhBox.Text = Math.Round(1.609344 * m, 3).ToString();
			this.MsBox.Text = Math.Round(0.44704 * m, 3).ToString();
			this.LinearLock = false;
		}
	}

	private void KMToMilesChanged(object sender, TextChangedEventArgs e)
	{
		if (this.LinearLock == false)
		{
			this.LinearLock = true;
			double k;
			double.TryParse(this.KmhBox.Text, out k);
			this.MphBox.Text = Math.Round(k / 1.609344, 3).ToString();
			this.MsBox.Text = Math.Round(k / 3.6, 3).ToString();
			this.LinearLock = false;
		}
	}

	private void MSToMilesChanged(object sender, TextChangedEventArgs e)
	{
		if (this.LinearLock == false)
		{
			this.LinearLock = true;
			double s;
			double.TryParse(this.MsBox.Text, out s);
			this.KmhBox.Text = Math.Round(3.6 * s, 3).ToString();
			this.MphBox.Text = Math.Round(s / 0.44704, 3).ToString();
			this.LinearLock = false;
		}
	}

	private void DegreesToRadiansChanged(object sender, TextChangedEventArgs e)
	{
		if (this.LinearLock == false)
		{
			this.LinearLock = true;
			double d;
			double.TryParse(this.DegreesBox.Text, out d);
			// 57.2957795 is degrees per radian (180/π), so 90° gives r ≈ 1.5708 and sine 1.
			double r = d / 57.2957795;
			this.RadiansBox.Text = Math.Round(r, 3).ToString();
			this.SinLabel.Text = Math.Round(Math.Sin(r), 3).ToString();
			this.CosLabel.Text = Math.Round(Math.Cos(r), 3).ToString();
		 // careful, Tan can be undefined at some parts
			this.TanLabel.Text = Math.Round(Math.Tan(r), 3).ToString();
			this.LinearLock = false;
		}
	}

	private void RadiansToDegreesChanged(object sender, TextChangedEventArgs e)
	{
		if (this.LinearLock == false)
		{
			this.LinearLock = true;
			double r;
			double.TryParse(this.RadiansBox.Text, out r);
			this.DegreesBox.Text = Math.Round(57.2957795 * r, 3).ToString();
			this.SinLabel.Text = Math.Round(Math.Sin(r), 3).ToString();
			this.CosLabel.Text = Math.Round(Math.Cos(r), 3).ToString();
		 // careful, Tan can be undefined at some parts
			this.TanLabel.Text = Math.Round(Math.Tan(r), 3).ToString();
			this.LinearLock = false;
		}
	}

	private void ConversionPanelWindowSourceInitialized(object sender, System.EventArgs e)
	{
		IntPtr hwnd = GlassHelper.ApplyGlassEffect(this);
		if (hwnd != IntPtr.Zero)
			HwndSource.FromHwnd(hwnd).AddHook(new HwndSourceHook(this.WindowProc));
	}

	private void ConversionPanelMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		this.DragMove();
	}

	private void ConversionPanelClosing(object sender, CancelEventArgs e)
	{
		// Cancelling keeps this window object alive for reuse. Owner must be set to a Window1, or
		// the cast fails.
		e.Cancel = true;
		((Window1)this.Owner).ConversionPanelToggle.IsChecked = false;
	}

	private void numCars_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		double n =this.CarCount.Value;
		double m = this.CarSpacing.Value;
		// Length in whole metres is count times spacing plus 7; for example, 10 cars at 5 m give
		// 57 m.
		this.DistanceLabel.Text = (Math.Round(m*n+7.0)).ToString() + " m";
	}

	/// <summary>
	/// Runs on the UI thread when queued by RequestHide.
	/// </summary>
	private void Process()
	{
		this.Hide();
	}
	}
}
