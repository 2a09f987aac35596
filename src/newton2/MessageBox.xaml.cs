/*
 * Shows a modal glass-framed message with one or two buttons. The Show methods set the text, title
 * and button labels, play the asterisk sound, and block in ShowDialog until a button handler
 * stores the choice in dialogResult and closes the window; they then return that value. A hook
 * reapplies the glass frame when desktop composition changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Media;
using System.Windows.Input;

namespace newton2
	{
	public sealed partial class MessageBox : Window
		{
		const int WM_DWMCOMPOSITIONCHANGED = 0x031E;

		//result of the last dialog: true for the primary button
		internal bool dialogResult;

		public MessageBox()
			{
			InitializeComponent();
			}

		public MessageBox( Window owner )
			{
			InitializeComponent();

			this.Owner = owner;
			}
		public String GetText()
			{
			return messageText.Text;
			}

		public void SetText( String _text )
			{
			messageText.Text = _text;
			}

		public void SetPrimaryButtonText( String _text )
			{
			primaryButton.Content = _text;
			}

		public void SetSecondaryButtonText( String _text )
			{
			// An empty string hides the secondary button but keeps its layout space, since Hidden
			// is used rather than Collapsed. Null is not equal to String.Empty, so null shows the
			// button with no content.
			if( _text != String.Empty )
				{
				secondaryButton.Content = _text;
				secondaryButton.Visibility = System.Windows.Visibility.Visible;
				}
			else
				secondaryButton.Visibility = System.Windows.Visibility.Hidden;
			}

		public void SetTitle( String _text )
			{
			Title = _text;
			}

		internal bool ShowMessage( String _text, String _title )
			{
			SetPrimaryButtonText("OK");
			SetSecondaryButtonText(String.Empty);

			SetText( _text );
			SetTitle( _title );

			System.Media.SystemSounds.Asterisk.Play();

			// ShowDialog blocks until Close. A closed WPF window cannot be shown again, so each
			// instance answers one call, and closing through the title bar leaves dialogResult
			// false.
			ShowDialog();

			return dialogResult;
			}

		internal bool ShowMessageWithButtons( String _text, String _title, String _okButtonText, String _cancelButtonText )
			{
			SetPrimaryButtonText( _okButtonText );
			SetSecondaryButtonText( _cancelButtonText );
			SetText( _text );
			SetTitle( _title );

			System.Media.SystemSounds.Asterisk.Play();

			ShowDialog();

			return dialogResult;
			}

		private void cancel( object sender, RoutedEventArgs e )
			{
			dialogResult = false;
			Close();
			}

		private void ok( object sender, RoutedEventArgs e )
		 	{
		 	dialogResult = true;
		 	Close();
			}

		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// The glass frame is reapplied on each composition change, and the message is marked
			// handled.
			if (msg == WM_DWMCOMPOSITIONCHANGED)
			{
				GlassHelper.ApplyGlassEffect(this);
				handled = true;
			}
			return IntPtr.Zero;
		}

		private void win_Load(object sender, EventArgs e)
		{
			// Apply the glass frame and register a callback to check for the DWM message.
			IntPtr windowPtr = GlassHelper.ApplyGlassEffect(this);
			if (windowPtr != IntPtr.Zero)
			{
				HwndSource hwndSource = HwndSource.FromHwnd(windowPtr);
				hwndSource.AddHook(new HwndSourceHook(WndProc));
			}
		}

		private void win_MouseDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}
		}
	}
