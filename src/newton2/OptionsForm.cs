/*
 * A modal options dialog of eleven sliders and three check boxes. Callers push settings in with
 * the Set methods, call ShowOptions, then read Confirmed and pull results with the Get methods,
 * which round each slider to an Int32. Apply sets Confirmed, the Cancel button clears it, and both
 * call Close. The Cancel overload taking CancelEventArgs cancels a close and hides the window
 * instead, so the same instance can be shown again. Initialization applies a glass effect and
 * hooks the window procedure to reapply it on one window message. Each slider's ValueChanged
 * handler keeps a unit-labelled text in step.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Threading;
using System.Windows.Threading;

namespace newton2
{
    public sealed partial class OptionsForm : Window
    {
        /// <summary>
        /// Becomes true only in Apply; ShowOptions and the Cancel button reset it to false. Callers
        /// read it after ShowOptions returns.
        /// </summary>
        public bool Confirmed = false;

        #region DesktopWindowManager
        /// <summary>
        /// With PreserveSig false, the interop layer turns a failing HRESULT into an exception and
        /// returns the native out parameter as this bool.
        /// </summary>
        [DllImport("DwmApi.dll", PreserveSig = false)]
        public static extern bool DwmIsCompositionEnabled();

        /// <summary>
        /// Returns the native HRESULT as an int, where zero means success. The margins are passed
        /// by reference.
        /// </summary>
        [DllImport("DwmApi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref Margins pMarInset);
        #endregion

        #region Options
        public Int32 GetDelay()
        {
            // Math.Round rounds halves to even, so 10.5 becomes 10 and 11.5 becomes 12 before the
            // cast.
            return (Int32)Math.Round(DelaySlider.Value);
        }
        public void SetDelay(Int32 value)
        {
            // WPF coerces the value into the slider's own Minimum–Maximum range. The change also
            // fires the slider's ValueChanged handler, so its label follows.
            DelaySlider.Value = (Double)value;
        }
        public Int32 GetPitch()
        {
            return (Int32)Math.Round(PitchSlider.Value);
        }
        public void SetPitch(Int32 value)
        {
            PitchSlider.Value = (Double)value;
        }
        public Int32 GetAcceleration()
        {
            return (Int32)Math.Round(AccelerationSlider.Value);
        }
        public void SetAcceleration(Int32 value)
        {
            AccelerationSlider.Value = (Double)value;
        }
        public Int32 GetShock()
        {
            return (Int32)Math.Round(ShockSlider.Value);
        }
        public void SetShock(Int32 value)
        {
            ShockSlider.Value = (Double)value;
        }
        public Int32 GetRange()
        {
            return (Int32)Math.Round(RangeSlider.Value);
        }
        public void SetRange(Int32 value)
        {
            RangeSlider.Value = (Double)value;
        }
        public Int32 GetHeading()
        {
            return (Int32)Math.Round(HeadingSlider.Value);
        }
        public void SetHeading(Int32 value)
        {
            HeadingSlider.Value = (Double)value;
        }
        public Int32 GetElevation()
        {
            return (Int32)Math.Round(ElevationSlider.Value);
        }
        public void SetElevation(Int32 value)
        {
            ElevationSlider.Value = (Double)value;
        }
        public Int32 GetAzimuth()
        {
            return (Int32)Math.Round(AzimuthSlider.Value);
        }
        public void SetAzimuth(Int32 value)
        {
            AzimuthSlider.Value = (Double)value;
        }
        public Int32 GetTilt()
        {
            return (Int32)Math.Round(TiltSlider.Value);
        }
        public void SetTilt(Int32 value)
        {
            TiltSlider.Value = (Double)value;
        }
        public Int32 GetDistance()
        {
            return (Int32)Math.Round(DistanceSlider.Value);
        }
        public void SetDistance(Int32 value)
        {
            DistanceSlider.Value = (Double)value;
        }
        public Int32 GetYaw()
        {
            return (Int32)Math.Round(YawSlider.Value);
        }
        public void SetYaw(Int32 value)
        {
            YawSlider.Value = (Double)value;
        }

        public Boolean GetFirstOption()
        {
            // IsChecked is a nullable bool, and .Value throws when it is null, so each check box
            // must be checked or unchecked when read.
            return FirstOptionCheck.IsChecked.Value;
        }
        public void SetFirstOption(Boolean value)
        {
            FirstOptionCheck.IsChecked = value;
        }
        public Boolean GetSecondOption()
        {
            return SecondOptionCheck.IsChecked.Value;
        }
        public void SetSecondOption(Boolean value)
        {
            SecondOptionCheck.IsChecked = value;
        }
        public Boolean GetThirdOption()
        {
            return ThirdOptionCheck.IsChecked.Value;
        }
        public void SetThirdOption(Boolean value)
        {
            ThirdOptionCheck.IsChecked = value;
        }
        #endregion

        public OptionsForm()
        {
            InitializeComponent();

        }
        internal void ShowOptions()
        {
            // Confirmed is cleared first, so a true left by an earlier Apply cannot carry into
            // this showing. ShowDialog blocks until the window is hidden or closed.
            Confirmed = false;
            this.ShowDialog();
        }
        IntPtr CustomWndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only message 0x031E is acted on: glass is reapplied and the message is marked
            // handled. For any other message, handled stays false and the zero return value is not
            // used.
            if (msg == 0x031E)
            {
                GlassHelper.ApplyGlassEffect(this);
                handled = true;
            }
            return IntPtr.Zero;
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove(); // For dragging the window
        }
        private void Reset(object sender, RoutedEventArgs e)
        {
            // Each assignment fires that slider's ValueChanged handler, so the labels refresh too;
            // Delay 10 shows "10 s". Confirmed is left as it was.
            this.DelaySlider.Value = 10.0;
            this.PitchSlider.Value = 540.0;
            this.AccelerationSlider.Value = 6.0;
            this.ShockSlider.Value = 6.0;
            this.RangeSlider.Value = 200.0;
            this.HeadingSlider.Value = 720.0;
            this.ElevationSlider.Value = 720.0;
            this.AzimuthSlider.Value = 360.0;
            this.TiltSlider.Value = 360.0;
            this.DistanceSlider.Value = 200.0;
            this.YawSlider.Value = 720.0;
            this.FirstOptionCheck.IsChecked = true;
            this.SecondOptionCheck.IsChecked = false;
            this.ThirdOptionCheck.IsChecked = true;
        }
        private void Apply(object sender, RoutedEventArgs e)
        {
            Confirmed = true;
            // The close is intercepted by the CancelEventArgs handler, which keeps the window
            // alive and hides it.
            Close();
        }
        private void Cancel(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps this window object usable for later ShowOptions calls.
            e.Cancel = true;
            // Hide is queued on the dispatcher rather than called here, so it runs after this
            // closing handler has returned.
            Application.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                    new ThreadStart(HideForm));
            
        }
        void HideForm()
        {
            this.Hide();
        }
        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // This label uses the same rounding as GetDelay, so it matches the value callers will
            // read.
            DelayText.Text = ((Int32)Math.Round(this.DelaySlider.Value)).ToString() + " s";
        }

        private void slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Signed ranges get a "± " prefix, so Pitch 540 shows "± 540 °".
            PitchText.Text = "± " + ((Int32)Math.Round(this.PitchSlider.Value)).ToString() + " °";
        }

        private void slider3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            AccelerationText.Text = "± " + ((Int32)Math.Round(this.AccelerationSlider.Value)).ToString() + " g";
        }

        private void slider4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ShockText.Text = "± " + ((Int32)Math.Round(this.ShockSlider.Value)).ToString() + " g";
        }

        private void slider5_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            RangeText.Text = ((Int32)Math.Round(this.RangeSlider.Value)).ToString() + " m";
        }

        private void slider6_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            HeadingText.Text = "± " + ((Int32)Math.Round(this.HeadingSlider.Value)).ToString() + " °";
        }

        private void slider7_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ElevationText.Text = ((Int32)Math.Round(this.ElevationSlider.Value)).ToString() + " °";
        }

        private void slider8_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            AzimuthText.Text = ((Int32)Math.Round(this.AzimuthSlider.Value)).ToString() + " °";
        }

        private void slider9_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            TiltText.Text = ((Int32)Math.Round(this.TiltSlider.Value)).ToString() + " °";
        }

        private void slider10_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            DistanceText.Text = ((Int32)Math.Round(this.DistanceSlider.Value)).ToString() + " m";
        }

        private void slider11_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            YawText.Text = "± " + ((Int32)Math.Round(this.YawSlider.Value)).ToString() + " °";
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            // A zero handle leaves the window without the hook, so glass is then not reapplied on
            // message 0x031E.
            IntPtr hwnd = GlassHelper.ApplyGlassEffect(this);
            if (hwnd != IntPtr.Zero)
            {
                HwndSource src = HwndSource.FromHwnd(hwnd);
                // The hook passes the raw window messages of this HwndSource to CustomWndProc.
                src.AddHook(new HwndSourceHook(CustomWndProc));
            }
        }

        private void Cancel(object sender, RoutedEventArgs e)
        {
            // Clearing Confirmed tells the caller to ignore the slider values. Close then takes
            // the same hide path as Apply.
            Confirmed = false;
            Close();
        }
    }
}
