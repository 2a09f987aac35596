/*
 * Runs a WPF dialog that collects options for writing a NoLimits element file: smoothing and
 * taper, segment length, start and end caps, closed path, start and end section, and the output
 * path. The caller presets values through the setters and calls ShowWithSections, which clears
 * DialogAccepted, refills the two section lists and blocks in ShowDialog. Afterwards it reads
 * DialogAccepted and the getters. Closing is cancelled and replaced by a queued Hide, so one
 * instance keeps its settings between showings. Slider handlers write their boxes through
 * ValueNoEvent while box handlers write their sliders, keeping each pair in step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Threading;
using Color = System.Windows.Media.Color;
using Brushes = System.Windows.Media.Brushes;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;

namespace newton2 {
public sealed partial class SavePanel : Window {
	/// <summary>
	/// One dialog reused for every Browse click; SetFilePath seeds its FileName.
	/// </summary>
	private SaveFileDialog SaveDialog = new SaveFileDialog();
	/// <summary>
	/// Set true only by the Save button; ShowWithSections and Cancel reset it, so closing any other
	/// way reads as not accepted.
	/// </summary>
	public bool DialogAccepted;

	public SavePanel() {
		InitializeComponent();
		// The boxes start at the control's default of 5 while their sliders start at 0, and the
		// getters read the boxes: show the sliders' values in them.
		SmoothingInput.ValueNoEvent = SmoothingSlider.Value;
		TaperInput.ValueNoEvent = TaperSlider.Value;
		SaveDialog.Filter = "NoLimits element files|*.nlelem";
		SaveDialog.DefaultExt = "nlelem";
	}

	public bool GetSmoothEnabled()
	{
		return SmoothEnabledCheck.IsChecked.Value;
	}

	public void SetSmoothEnabled(bool e)
	{
		SmoothEnabledCheck.IsChecked = e;
	}

	public bool GetStartCap()
	{
		return StartCapCheck.IsChecked.Value;
	}

	public void SetStartCap(bool e)
	{
		StartCapCheck.IsChecked = e;
	}

	/// <summary>
	/// The checkbox has inverted meaning: checked means no end cap. The getter and setter both
	/// negate, so SetEndCap(true) then GetEndCap() returns true.
	/// </summary>
	public bool GetEndCap()
	{
		return !EndCapCheck.IsChecked.Value;
	}

	public void SetEndCap(bool e)
	{
		EndCapCheck.IsChecked = !e;
	}

	public bool GetClosedPath()
	{
		return ClosedPathCheck.IsChecked.Value;
	}

	public void SetClosedPath(bool e)
	{
		ClosedPathCheck.IsChecked = e;
	}

	public int GetSmoothingValue()
	{
		// Reads the box rather than the slider and rounds, so a typed 2.6 yields 3.
		return (int)Math.Round(SmoothingInput.Value);
	}

	public void SetSmoothingValue(int e)
	{
		// Writes the slider; its ValueChanged handler copies the value into the box that the
		// getter reads.
		SmoothingSlider.Value = e;
	}

	public int GetTaperValue()
	{
		return (int)Math.Round(TaperInput.Value);
	}

	public void SetTaperValue(int e)
	{
		TaperInput.Value = e;
	}

	public int GetSegmentLengthValue()
	{
		return (int)Math.Round(SegmentLengthSlider.Value);
	}

	public void SetSegmentLengthValue(int e)
	{
		SegmentLengthSlider.Value = e;
	}

	/// <summary>
	/// Items 0 and 1 are the fixed "First Section" and "Last Section" entries, so real sections
	/// start at item 2. With 4 sections there are 6 items: "Last Section" maps to 6 - 3 = 3, and
	/// item 4 maps to section 2.
	/// </summary>
	public int GetStartSectionIndex()
	{
		if (StartSectionBox.SelectedIndex == 0)
		{
			return 0;
		}
		if (StartSectionBox.SelectedIndex == 1)
		{
			return StartSectionBox.Items.Count - 3;
		}
		return StartSectionBox.SelectedIndex - 2;
	}

	public int GetEndSectionIndex()
	{
		if (EndSectionBox.SelectedIndex == 0)
		{
			return 0;
		}
		if (EndSectionBox.SelectedIndex == 1)
		{
			return EndSectionBox.Items.Count - 3;
		}
		return EndSectionBox.SelectedIndex - 2;
	}

	public string GetFilePath()
	{
		string text = FilePathBox.Text;
		// Appends the extension when it is missing, so "track" becomes "track.nlelem".
		if (!text.EndsWith(".nlelem"))
		{
			text += ".nlelem";
		}
		return text;
	}

	public void SetFilePath(string e)
	{
		SaveDialog.FileName = e;
		FilePathBox.Text = e;
	}

	/// <summary>
	/// With no sections the box is disabled and its old items are left in place. Repeated names get
	/// a running count from earlier matches, so a second "Lift" is listed as "Lift (2)" while the
	/// first stays "Lift".
	/// </summary>
	private void FillSectionBox(ref ComboBox e, ref List<Component> sections)
	{
		int count = sections.Count;
		if (count < 1)
		{
			e.IsEnabled = false;
			return;
		}
		e.IsEnabled = true;
		e.Items.Clear();
		e.Items.Add("First Section");
		e.Items.Add("Last Section");
		for (int i = 0; i < count; i++)
		{
			string str = sections[i].NameProp;
			int num = 1;
			for (int j = 0; j < i; j++)
			{
				if (sections[j].NameProp == str)
				{
					num++;
				}
			}
			if (num > 1)
			{
				str = str + " (" + num.ToString() + ")";
			}
			e.Items.Add(str);
		}
	}

	/// <summary>
	/// Modal: returns only once the window is hidden via the Closing handler.
	/// </summary>
	internal void ShowWithSections(ref List<Component> e)
	{
		DialogAccepted = false;
		UpdateSectionBoxes(ref e);
		ShowDialog();
	}

	/// <summary>
	/// An empty or null list leaves both boxes untouched. Previous selections are kept when still
	/// in range; otherwise start falls back to "First Section" and end to "Last Section".
	/// </summary>
	private void UpdateSectionBoxes(ref List<Component> e)
	{
		if (e == null || e.Count == 0)
		{
			return;
		}
		int selectedIndex = StartSectionBox.SelectedIndex;
		int selectedIndex2 = EndSectionBox.SelectedIndex;
		FillSectionBox(ref StartSectionBox, ref e);
		FillSectionBox(ref EndSectionBox, ref e);
		if (selectedIndex > StartSectionBox.Items.Count - 1)
		{
			StartSectionBox.SelectedIndex = 0;
		}
		else
		{
			StartSectionBox.SelectedIndex = selectedIndex;
		}
		if (selectedIndex2 > EndSectionBox.Items.Count - 1)
		{
			EndSectionBox.SelectedIndex = 1;
			return;
		}
		EndSectionBox.SelectedIndex = selectedIndex2;
	}

	private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
	{
		// On message 798 the glass effect is reapplied and the message marked handled; any other
		// message is left for normal processing.
		if (msg == 798)
		{
			GlassHelper.ApplyGlassEffect(this);
			handled = true;
		}
		return IntPtr.Zero;
	}

	private void Window_SourceInitialized(object e, EventArgs args)
	{
		IntPtr intPtr = GlassHelper.ApplyGlassEffect(this);
		// The hook is added only when ApplyGlassEffect returns a nonzero window handle.
		if (intPtr != IntPtr.Zero)
		{
			HwndSource.FromHwnd(intPtr).AddHook((HwndSourceHook)WndProc);
		}
	}

	private void Window_Closing(object e, CancelEventArgs args)
	{
		// Save and Cancel also call Close and end up here. Hiding rather than closing keeps the
		// window reusable. The hide is queued on the dispatcher instead of done inside the
		// handler.
		args.Cancel = true;
		Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(HideWindow));
	}

	private void Window_MouseLeftButtonDown(object e, MouseButtonEventArgs args)
	{
		// Lets the user drag the window by pressing anywhere not handled by a control.
		DragMove();
	}

	private void SmoothEnabledCheck_Checked(object e, RoutedEventArgs args)
	{
		SmoothingInput.IsEnabled = true;
		SmoothingSlider.IsEnabled = true;
		SmoothingLabel.IsEnabled = true;
		TaperInput.IsEnabled = true;
		TaperSlider.IsEnabled = true;
	}

	private void SmoothEnabledCheck_Unchecked(object e, RoutedEventArgs args)
	{
		SmoothingInput.IsEnabled = false;
		SmoothingSlider.IsEnabled = false;
		SmoothingLabel.IsEnabled = false;
		TaperInput.IsEnabled = false;
		TaperSlider.IsEnabled = false;
	}

	private void SmoothingSlider_ValueChanged(object e, RoutedPropertyChangedEventArgs<double> args)
	{
		SmoothingInput.ValueNoEvent = SmoothingSlider.Value;
	}

	private void SegmentLengthSlider_ValueChanged(object e, RoutedPropertyChangedEventArgs<double> args)
	{
		SegmentLengthInput.ValueNoEvent = SegmentLengthSlider.Value;
	}

	private void SaveButton_Click(object e, RoutedEventArgs args)
	{
		DialogAccepted = true;
		Close();
	}

	private void BrowseButton_Click(object e, RoutedEventArgs args)
	{
		if (SaveDialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
		{
			FilePathBox.Text = SaveDialog.FileName;
		}
	}

	private void CancelButton_Click(object e, RoutedEventArgs args)
	{
		DialogAccepted = false;
		Close();
	}

	private void numSegmentLength_ValueChanged(object e, ValueChangedEventArgs args)
	{
		// Box-to-slider copies round segment length and taper to whole numbers; smoothing is
		// copied unrounded.
		SegmentLengthSlider.Value = Math.Round(SegmentLengthInput.Value);
	}

	private void numSmoothing_ValueChanged(object e, ValueChangedEventArgs args)
	{
		SmoothingSlider.Value = SmoothingInput.Value;
	}

	private void TaperSlider_ValueChanged(object e, RoutedPropertyChangedEventArgs<double> args)
	{
		TaperInput.ValueNoEvent = TaperSlider.Value;
	}

	private void FilePathBox_TextChanged(object e, TextChangedEventArgs args)
	{
		// Save stays disabled while the path is empty.
		if (FilePathBox.Text == "")
		{
			SaveButton.IsEnabled = false;
		}
		else
		{
			SaveButton.IsEnabled = true;
		}
	}

	private void ResetButton_Click(object e, RoutedEventArgs args)
	{
		SmoothingInput.Value = 0.0;
		TaperInput.Value = 0.0;
		SegmentLengthInput.Value = 2.0;
		StartSectionBox.SelectedIndex = 0;
		EndSectionBox.SelectedIndex = 1;
		StartCapCheck.IsChecked = true;
		// Unchecked means an end cap, so the default GetEndCap() is true.
		EndCapCheck.IsChecked = false;
		ClosedPathCheck.IsChecked = false;
		SmoothEnabledCheck.IsChecked = false;
	}

	private void numTaper_ValueChanged(object e, ValueChangedEventArgs args)
	{
		TaperSlider.Value = Math.Round(TaperInput.Value);
	}

	private void StartSectionBox_SelectionChanged(object e, SelectionChangedEventArgs args)
	{
        // EndSectionBox can still be null when this fires while the window is being built.
        if (EndSectionBox == null) {
            return;
        }
		// Keeps start at or before end by item index, except when end is "Last Section". With end
		// at item 4, choosing start item 5 moves end to 5.
		if (EndSectionBox.SelectedIndex != 1 && StartSectionBox.SelectedIndex > EndSectionBox.SelectedIndex)
		{
			EndSectionBox.SelectedIndex = StartSectionBox.SelectedIndex;
		}
	}

	private void EndSectionBox_SelectionChanged(object e, SelectionChangedEventArgs args)
	{
		// Mirror of the start rule: choosing an end before the start pulls the start back to it.
		if (EndSectionBox.SelectedIndex != 1 && StartSectionBox.SelectedIndex > EndSectionBox.SelectedIndex)
		{
			StartSectionBox.SelectedIndex = EndSectionBox.SelectedIndex;
		}
	}

	private void HideWindow()
	{
		Hide();
	}
}
}
