/*
 * Event handlers that edit one section's lateral value and three keyframe tracks of its MultiZone
 * (FirstTrack, SecondTrack, ThirdTrack) from sliders, numeric boxes, unit combos and keyframe
 * lists, keeping each slider/box pair and the model in step and passing edits to RecordChange. A
 * slider drag opens one ElementDescriptor in activeUndoRecord on its first move with a NaN
 * after-value, writes the model on every move, and the matching Commit handler fills in the
 * after-value and records it on mouse-up. Controls set from code are fenced by suppressUpdates so
 * the change handlers return early, and animated resets clear recordEdits so no drag record opens
 * while a slider moves. FirstPointSlider.Tag (0, 1 or 2) picks which track's selected keyframe the
 * shared time slider and box edit, and time edits pass through AlignSelectedTimes before
 * RefreshSections redraws the section.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace newton2
{
	/// <summary>
	/// Interaction logic for Window1.xaml
	/// </summary>

	public partial class Window1 : System.Windows.Window
	{
		/// <summary>
		/// Closes a drag on the lateral control that a change handler opened in activeUndoRecord.
		/// The after-value is the box value times 9.80665 (the two minus signs cancel), so 2 in the
		/// box stores 19.6133. Clearing the field afterwards makes the next drag open a fresh
		/// record.
		/// </summary>
		void CommitPendingChange(object sender, MouseButtonEventArgs e)
		{
			// A mouse-up with no drag in progress, or with recording off during an animation,
			// leaves nothing to commit.
			if (activeUndoRecord == null) return;
			activeUndoRecord.SingleZoneData.Lateral.After.Value = -LateralInputMini.Value * -9.80665;
			RecordChange(activeUndoRecord);
			activeUndoRecord = null;
		}

		/// <summary>
		/// Resets the lateral slider with a 250 ms animation. With Shift held, the target comes
		/// from the section's FifthPoint().Initial. Otherwise the target is 0, and nothing happens
		/// if the slider is already at 0. The undo record is written up front with the final model
		/// value rather than built from the drag path.
		/// </summary>
		void AnimateFirstTrackValue(object sender, MouseButtonEventArgs e)
		{
			if (Keyboard.Modifiers == ModifierKeys.Shift)
			{
				// Cleared so the slider's value-changed steps during the animation open no drag
				// record; EnableRecording is attached to the animation's Completed event.
				recordEdits = false;
				int section = SectionList.SelectedIndex;
				// Slider units are model units divided by -9.80665. A slider at t stores -t ×
				// -9.80665, so this target puts exactly -Initial into the model, which is the
				// after-value recorded below.
				double target = Sections[section].FifthPoint().Initial / -9.80665;

				var edit = BuildSingleZoneState(ref Sections, section);
				edit.Lateral.After.Value = -Sections[section].FifthPoint().Initial;
				RecordChange(new ElementDescriptor(section, edit));

				// FillBehavior.Stop releases the property when the animation ends, so the base
				// value set just after BeginAnimation is where the slider stays.
				DoubleAnimation animation = new DoubleAnimation(LateralSlider.Value, target, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
				animation.Completed += EnableRecording;
				// SnapshotAndReplace starts from the slider's current animated value, so a reset
				// pressed during an earlier reset continues smoothly instead of jumping.
				LateralSlider.BeginAnimation(Slider.ValueProperty, animation, HandoffBehavior.SnapshotAndReplace);
				LateralSlider.Value = target;
			}
			else if (LateralSlider.Value != 0)
			{
				recordEdits = false;
				int section = SectionList.SelectedIndex;
				var edit = BuildSingleZoneState(ref Sections, section);
				edit.Lateral.After.Value = 0;
				RecordChange(new ElementDescriptor(section, edit));

				DoubleAnimation animation = new DoubleAnimation(LateralSlider.Value, 0, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
				animation.Completed += EnableRecording;
				// Unlike the Shift branch, this call uses the default handoff.
				LateralSlider.BeginAnimation(Slider.ValueProperty, animation);
				LateralSlider.Value = 0;
			}
		}

		/// <summary>
		/// Applies a new unit-combo choice to the section's lateral Kind. The record is built from
		/// BuildSingleZoneState before the model is changed, then the model is set and the section
		/// redrawn.
		/// </summary>
		void OnFirstEasingChanged(object sender, SelectionChangedEventArgs e)
		{
			// Code that sets the combo under suppressUpdates, such as ApplyFirstTransitionPreset,
			// must not produce a second record here. Sections is null before any data is loaded.
			if (suppressUpdates || Sections == null) return;

			int section = SectionList.SelectedIndex;
			var edit = BuildSingleZoneState(ref Sections, section);
			edit.Lateral.After.Kind = (ItemKind)LateralUnitCombo.SelectedIndex;
			RecordChange(new ElementDescriptor(section, edit));
			Sections[section].SingleZone.Lateral.Kind = (ItemKind)LateralUnitCombo.SelectedIndex;

			RefreshSections(ref Sections, section, PixelScale);
		}

		/// <summary>
		/// Opens the transition editor on the section's lateral value. The single-zone entry uses
		/// CurveKind.Third and index -1, where keyframe handlers pass a keyframe index.
		/// </summary>
		void ApplyFirstTransitionPreset(object sender, MouseButtonEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			double center = Sections[section].SingleZone.Lateral.Shift;
			double tension = Sections[section].SingleZone.Lateral.Skew;
			double span = Sections[section].SingleZone.Lateral.Scale;
			// The before-state is captured before the combo is forced and the editor runs, so it
			// holds the Kind and curve as they were.
			var edit = BuildSingleZoneState(ref Sections, section);
			// Switching the combo to entry 8 is wrapped in suppressUpdates so OnFirstEasingChanged
			// does not record or write that switch on its own.
			suppressUpdates = true;
			if (LateralUnitCombo.SelectedIndex != 8)
				LateralUnitCombo.SelectedIndex = 8;
			suppressUpdates = false;

			timewarpTransition.ShowTransition(edit.Lateral.Before.Style, CurveKind.Third, center, tension, span, section, -1);
			// The after-state is a clone of whatever lateral value the model holds once
			// ShowTransition returns. Cloning keeps later edits to the model from changing the
			// recorded state.
			edit.Lateral.After = Sections[section].SingleZone.Lateral.Clone();
			RecordChange(new ElementDescriptor(section, edit));
		}

		/// <summary>
		/// Makes the first track the target of the shared time slider and shows its selected
		/// keyframe's time. With Control held the click is marked handled and nothing changes.
		/// </summary>
		void SelectFirstTrackColor(object sender, MouseButtonEventArgs e)
		{
			if (Keyboard.Modifiers == ModifierKeys.Control) {
				e.Handled = true;
				return; }

			// Tag stores the active track as 0, 1 or 2. The border colour marks which track is
			// active and is only replaced when the track actually changes.
			if ((int)FirstPointSlider.Tag != 0)
			{
				MultiBorder.Background = new SolidColorBrush(Color.FromArgb(255, 25, 25, 179));
				FirstPointSlider.Tag = 0;
			}

			// suppressUpdates keeps OnKeyframeValueChanged from writing the displayed time back
			// into a keyframe. ValueNoEvent updates the box without raising its change event.
			suppressUpdates = true;
			FirstPointSlider.Value = Sections[SectionList.SelectedIndex].MultiZone.FirstTrack.Keyframes[FirstPointList.SelectedIndex].Time;
			FirstPointNumeric.ValueNoEvent = FirstPointSlider.Value;
			suppressUpdates = false;
		}

		/// <summary>
		/// Loads the selected first-track keyframe into the roll controls and refreshes the detail
		/// labels for all three current selections.
		/// </summary>
		void OnFirstKeyframeSelected(object sender, SelectionChangedEventArgs e)
		{ 
			// Marking the event handled stops the selection change from bubbling to enclosing
			// selectors such as SectionList.
			e.Handled = true;
			int section = SectionList.SelectedIndex;
			int first = FirstPointList.SelectedIndex;
			int second = MomentList.SelectedIndex;
			int third = LoadList.SelectedIndex;

			// A selected index of -1, as while the list is cleared or refreshed, would fail in the
			// Keyframes lookup, so the handler stops there.
			if (Sections == null || suppressUpdates || first < 0) return;

			suppressUpdates = true;
			// The shared time slider only shows this keyframe when the first track is the active
			// one; otherwise it keeps showing the other track's time.
			if ((int)FirstPointSlider.Tag == 0)
			{
				FirstPointSlider.Value = Sections[section].MultiZone.FirstTrack.Keyframes[first].Time;
				FirstPointNumeric.ValueNoEvent = FirstPointSlider.Value;
			}
			// The stored value is divided by 0.017453292519943295 for display, and writes multiply
			// by the same number. A stored 0.5 shows as about 28.65, and 45 in the box stores
			// about 0.785.
			MultiRollInput.ValueNoEvent = Sections[section].MultiZone.FirstTrack.Keyframes[first].Key.Value / 0.017453292519943295;
			MultiRollSlider.Value = MultiRollInput.Value;
			MultiRollUnitCombo.SelectedIndex = (int)Sections[section].MultiZone.FirstTrack.Keyframes[first].Key.Kind;

			UpdateDetailLabels(section, first, second, third);
			suppressUpdates = false;

		}

		/// <summary>
		/// Appends a new keyframe: inserting at Items.Count places it after the last one.
		/// </summary>
		void AddFirstTrackKeyframe(object sender, RoutedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			InsertFirstSlice(section, FirstPointList.Items.Count);
		}

		/// <summary>
		/// Deletes the selected first-track keyframe. A clone is put into the removal record before
		/// RemoveAt, so the record keeps the data after the list drops it.
		/// </summary>
		void RemoveFirstTrackKeyframe(object sender, RoutedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			int index = FirstPointList.SelectedIndex;
			RecordChange(new ElementDescriptor(EditKind.KeyframeRemoved, EditKind.First, section, index, Sections[section].MultiZone.FirstTrack.Keyframes[index].Clone()));
			Sections[section].MultiZone.FirstTrack.Keyframes.RemoveAt(index);
			FirstPointList.Items.Refresh();
			// Selection moves to the preceding keyframe, or stays at 0 when the first one was
			// removed.
			if (index == 0) FirstPointList.SelectedIndex = 0;
			else FirstPointList.SelectedIndex = index - 1;

			// Reruns the time handler with the time box's current value, so the now-selected
			// keyframes are realigned and a time record is written.
			numMultiTime_ValueChanged(null, null);
			// With one keyframe left, the remove button is disabled so the track cannot be emptied
			// from here.
			if (FirstPointList.Items.Count == 1)
			{
				RemoveForceButton.IsEnabled = false;
			}
			RefreshSections(ref Sections, section, PixelScale);
		}

		/// <summary>
		/// Handles each move of the roll slider for the first track. The first move of a drag opens
		/// activeUndoRecord with the current value as before and NaN as after; CommitFirstRoll
		/// fills in the after-value on mouse-up. Every move writes the model and redraws.
		/// </summary>
		void OnFirstRollChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (suppressUpdates) return;
			int section = SectionList.SelectedIndex;
			int index = FirstPointList.SelectedIndex;
			// The record is not opened while recordEdits is false, so animated resets, which
			// record themselves, leave no half-filled record behind.
			if (activeUndoRecord == null && recordEdits) activeUndoRecord = new ElementDescriptor(EditKind.First, section, index, Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Value, double.NaN, (ItemKind)MultiRollUnitCombo.SelectedIndex);

			MultiRollInput.ValueNoEvent = MultiRollSlider.Value;

			Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Value = MultiRollInput.Value * 0.017453292519943295;
			
			RefreshSections(ref Sections, section, PixelScale);
		}
		/// <summary>
		/// Turns an open roll drag into one undo step. The final box value is converted with the
		/// same factor the drag used, so the after-value matches the model.
		/// </summary>
		void CommitFirstRoll(object sender, MouseButtonEventArgs e)
		{
			if (activeUndoRecord == null) return;
			activeUndoRecord.PrimaryPair.After.Value = MultiRollInput.Value * 0.017453292519943295;
			RecordChange(activeUndoRecord);
			activeUndoRecord = null;
		}
		/// <summary>
		/// Animates the roll slider over 250 ms, either to the negated keyframe Position.Initial
		/// (Shift) or to 0 when it is not already 0. The record is written first, with the value
		/// the model will hold at the end.
		/// </summary>
		void AnimateFirstRoll(object sender, MouseButtonEventArgs e)
		{
			if (Keyboard.Modifiers == ModifierKeys.Shift)
			{
				recordEdits = false;
				int section = SectionList.SelectedIndex;
				int index = FirstPointList.SelectedIndex;
				// A slider at t stores t × 0.017453292519943295, so this target stores exactly
				// -Initial, matching the recorded after-value.
				double target = -(Sections[section].MultiZone.FirstTrack.Keyframes[index].Position.Initial / 0.017453292519943295);
				RecordChange(new ElementDescriptor(EditKind.First, section, index, Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Value, -Sections[section].MultiZone.FirstTrack.Keyframes[index].Position.Initial, (ItemKind)MultiRollUnitCombo.SelectedIndex));
				DoubleAnimation animation = new DoubleAnimation(MultiRollSlider.Value, target, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
				animation.Completed += EnableRecording;
				MultiRollSlider.BeginAnimation(Slider.ValueProperty, animation, HandoffBehavior.SnapshotAndReplace);
				MultiRollSlider.Value = target;
			}
			else if (MultiRollSlider.Value != 0)
			{
				recordEdits = false;
				int section = SectionList.SelectedIndex;
				int index = FirstPointList.SelectedIndex;
				RecordChange(new ElementDescriptor(EditKind.First, section, index, Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Value, 0.0, (ItemKind)MultiRollUnitCombo.SelectedIndex));
				DoubleAnimation animation = new DoubleAnimation(MultiRollSlider.Value, 0, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
				animation.Completed += EnableRecording;
				MultiRollSlider.BeginAnimation(Slider.ValueProperty, animation, HandoffBehavior.SnapshotAndReplace);
				MultiRollSlider.Value = 0;
			}
		}
		/// <summary>
		/// Handles a value typed in the roll box. It records one change immediately, since typing
		/// has no mouse-up to commit on, and then writes the model.
		/// </summary>
		void numMultiRoll_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			int index = FirstPointList.SelectedIndex;

			double oldValue = Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Value;
			double newValue = MultiRollInput.Value * 0.017453292519943295;

			// The slider is moved under suppressUpdates so OnFirstRollChanged neither opens a drag
			// record nor writes the model a second time.
			suppressUpdates = true;
			MultiRollSlider.Value = MultiRollInput.Value;
			suppressUpdates = false;

			RecordChange(new ElementDescriptor(EditKind.First, section, index, oldValue, newValue, (ItemKind)MultiRollUnitCombo.SelectedIndex));
			Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Value = newValue;
			RefreshSections(ref Sections, section, PixelScale);
		}
		/// <summary>
		/// Records a unit change for the selected keyframe. Value is passed unchanged, and the
		/// before/after pair is the old Kind and the combo's choice; the model is written after the
		/// record is built.
		/// </summary>
		void OnFirstRollEasingChanged(object sender, SelectionChangedEventArgs e)
		{
			if (suppressUpdates || Sections == null) return;
			int section = SectionList.SelectedIndex;
			int index = FirstPointList.SelectedIndex;
			RecordChange(new ElementDescriptor(EditKind.First, section, index, Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Value, Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Kind, (ItemKind)MultiRollUnitCombo.SelectedIndex));
			Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Kind = (ItemKind)MultiRollUnitCombo.SelectedIndex;
			RefreshSections(ref Sections, section, PixelScale);
		}
		/// <summary>
		/// Opens the transition editor for the selected first-track keyframe and records one change
		/// holding old and new center and tension (from Shift and Skew), the easing moving to
		/// Transcendental, and the curve style moving to the editor's transition kind. Value
		/// appears as both before and after because it is not edited here.
		/// </summary>
		void ApplyFirstTransition(object sender, MouseButtonEventArgs e)
		{ 
			int section = SectionList.SelectedIndex;
			int index = FirstPointList.SelectedIndex;
			double center = Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Shift;
			double tension = Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Skew;
			double value = Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Value;
			double span = Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Scale;
			Alignment curve = Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Style;
			ItemKind easing = Sections[section].MultiZone.FirstTrack.Keyframes[index].Key.Kind;
			// Forcing the combo to entry 8 under suppressUpdates keeps OnFirstRollEasingChanged
			// from writing a separate record.
			suppressUpdates = true;
			if (MultiRollUnitCombo.SelectedIndex != 8) MultiRollUnitCombo.SelectedIndex = 8;
			suppressUpdates = false;
			timewarpTransition.ShowTransition(curve, CurveKind.First, center, tension, span, section, index);
			RecordChange(new ElementDescriptor(EditKind.First, section, index, value, value, center, timewarpTransition.GetCenter(), tension, timewarpTransition.GetTension(), easing, ItemKind.Transcendental, curve, timewarpTransition.GetTransitionKind()));
		}
		/// <summary>
		/// Inserts at the selected index, so the new keyframe takes that position and the selected
		/// one moves down.
		/// </summary>
		void InsertFirstKeyframeBefore(object sender, RoutedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			int index = FirstPointList.SelectedIndex;
			InsertFirstSlice(section, index);
		}
		/// <summary>
		/// Inserting at index + 1 places the new keyframe right after the selected one.
		/// </summary>
		void InsertFirstKeyframeAfter(object sender, RoutedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			int index = FirstPointList.SelectedIndex;
			InsertFirstSlice(section, index + 1);
		}

		/// <summary>
		/// Same as SelectFirstTrackColor for the second track: Tag becomes 1 and the slider shows
		/// the time of MomentList's selected keyframe.
		/// </summary>
		void SelectSecondTrackColor(object sender, MouseButtonEventArgs e)
		{
			if (Keyboard.Modifiers == ModifierKeys.Control) {
				e.Handled = true;
				return; }

			if ((int)FirstPointSlider.Tag != 1)
			{
				MultiBorder.Background = new SolidColorBrush(Color.FromArgb(255, 230, 0, 102));
				FirstPointSlider.Tag = 1;
			}
			suppressUpdates = true;
			FirstPointSlider.Value = Sections[SectionList.SelectedIndex].MultiZone.SecondTrack.Keyframes[MomentList.SelectedIndex].Time;
			FirstPointNumeric.ValueNoEvent = FirstPointSlider.Value;
			suppressUpdates = false;
		}

		/// <summary>
		/// Loads the selected second-track keyframe into the MultiLateral controls and refreshes
		/// the detail labels; it follows the same guards as OnFirstKeyframeSelected.
		/// </summary>
		void SyncKeyframeSelection(object sender, SelectionChangedEventArgs e)
		{
			e.Handled = true;
			int section = SectionList.SelectedIndex;
			int first = FirstPointList.SelectedIndex;
			int second = MomentList.SelectedIndex;
			int third = LoadList.SelectedIndex;

			if (Sections == null || suppressUpdates || second < 0) return;

			suppressUpdates = true;
			if ((int)FirstPointSlider.Tag == 1)
			{
				FirstPointSlider.Value = Sections[section].MultiZone.SecondTrack.Keyframes[second].Time;
				FirstPointNumeric.ValueNoEvent = FirstPointSlider.Value;
			}
			// The two minus signs cancel, so the box shows Value / 9.80665; a stored 19.6133 shows
			// as 2.
			MultiLateralInput.ValueNoEvent = -Sections[section].MultiZone.SecondTrack.Keyframes[second].Key.Value / -9.80665;
			MultiLateralSlider.Value = MultiLateralInput.Value;
			MultiLateralUnitCombo.SelectedIndex = (int)Sections[section].MultiZone.SecondTrack.Keyframes[second].Key.Kind;

			UpdateDetailLabels(section, first, second, third);
			suppressUpdates = false;
		}

		void AddSecondTrackKeyframe(object sender, RoutedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			InsertSecondSlice(section, MomentList.Items.Count);
		}

		/// <summary>
		/// Deletes the selected second-track keyframe with the same record-then-remove order as the
		/// first track. Redrawing comes from the numMultiTime_ValueChanged call, which ends with
		/// RefreshSections.
		/// </summary>
		void RemoveSecondTrackKeyframe(object sender, RoutedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			int index = MomentList.SelectedIndex;
			RecordChange(new ElementDescriptor(EditKind.KeyframeRemoved, EditKind.Second, section, index, Sections[section].MultiZone.SecondTrack.Keyframes[index].Clone()));
			Sections[section].MultiZone.SecondTrack.Keyframes.RemoveAt(index);
			MomentList.Items.Refresh();
			if (index == 0) MomentList.SelectedIndex = 0;
			else MomentList.SelectedIndex = index - 1;

			numMultiTime_ValueChanged(null, null);
			if (MomentList.Items.Count == 1)
			{
				RemoveMomentButton.IsEnabled = false;
			}
		}

		/// <summary>
		/// Drag handler for the second track's value slider, working like OnFirstRollChanged but
		/// converting with 9.80665; CommitSecondRoll closes the record.
		/// </summary>
		void OnSecondRollChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (suppressUpdates) return;
			int section = SectionList.SelectedIndex;
			int index = MomentList.SelectedIndex;
			if (activeUndoRecord == null && recordEdits) activeUndoRecord = new ElementDescriptor(EditKind.Second, section, index, Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Value, double.NaN, (ItemKind)MultiLateralUnitCombo.SelectedIndex);
			MultiLateralInput.ValueNoEvent = MultiLateralSlider.Value;

			Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Value = -MultiLateralInput.Value * -9.80665;

			RefreshSections(ref Sections, section, PixelScale);
		}
		void CommitSecondRoll(object sender, MouseButtonEventArgs e)
		{
			if (activeUndoRecord == null) return;
			activeUndoRecord.PrimaryPair.After.Value = -MultiLateralInput.Value * -9.80665;
			RecordChange(activeUndoRecord);
			activeUndoRecord = null;
		}
		/// <summary>
		/// Animated reset for the second track. With Shift the slider goes to 1 plus Initial /
		/// -9.80665. With Initial 0 the target is 1, and the recorded after-value -0 - -9.80665 is
		/// 9.80665, which is what a slider at 1 stores.
		/// </summary>
		void AnimateSecondRoll(object sender, MouseButtonEventArgs e)
		{
			if (Keyboard.Modifiers == ModifierKeys.Shift)
			{
				recordEdits = false;
				int section = SectionList.SelectedIndex;
				int index = MomentList.SelectedIndex;
				double target = 1 + Sections[section].MultiZone.SecondTrack.Keyframes[index].Position.Initial / -9.80665;
				RecordChange(new ElementDescriptor(EditKind.Second, section, index, Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Value, -Sections[section].MultiZone.SecondTrack.Keyframes[index].Position.Initial - -9.80665, (ItemKind)MultiLateralUnitCombo.SelectedIndex));
				DoubleAnimation animation = new DoubleAnimation(MultiLateralSlider.Value, target, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
				animation.Completed += EnableRecording;
				MultiLateralSlider.BeginAnimation(Slider.ValueProperty, animation, HandoffBehavior.SnapshotAndReplace);
				MultiLateralSlider.Value = target;
			}
			else if (MultiLateralSlider.Value != 0)
			{
				recordEdits = false;
				int section = SectionList.SelectedIndex;
				int index = MomentList.SelectedIndex;
				RecordChange(new ElementDescriptor(EditKind.Second, section, index, Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Value, 0.0, (ItemKind)MultiLateralUnitCombo.SelectedIndex));
				DoubleAnimation animation = new DoubleAnimation(MultiLateralSlider.Value, 0, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
				animation.Completed += EnableRecording;
				MultiLateralSlider.BeginAnimation(Slider.ValueProperty, animation, HandoffBehavior.SnapshotAndReplace);
				MultiLateralSlider.Value = 0;
			}
		}
		/// <summary>
		/// Handles a typed value for the second track through MultiLateralInput, recording one
		/// change at once and then writing the keyframe.
		/// </summary>
		void numMultiNormal_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			int index = MomentList.SelectedIndex;
			double oldValue = Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Value;
			double newValue = -MultiLateralInput.Value * -9.80665;

			suppressUpdates = true;
			MultiLateralSlider.Value = MultiLateralInput.Value;
			suppressUpdates = false;

			RecordChange(new ElementDescriptor(EditKind.Second, section, index, oldValue, newValue, (ItemKind)MultiLateralUnitCombo.SelectedIndex));
			Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Value = newValue;
			RefreshSections(ref Sections, section, PixelScale);
		}
		/// <summary>
		/// Unit change for the selected second-track keyframe; same record-then-write order as
		/// OnFirstRollEasingChanged.
		/// </summary>
		void OnSecondRollEasingChanged(object sender, SelectionChangedEventArgs e)
		{
			if (suppressUpdates || Sections == null) return;
			int section = SectionList.SelectedIndex;
			int index = MomentList.SelectedIndex;
			RecordChange(new ElementDescriptor(EditKind.Second, section, index, Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Value, Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Kind, (ItemKind)MultiLateralUnitCombo.SelectedIndex));
			Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Kind = (ItemKind)MultiLateralUnitCombo.SelectedIndex;
			RefreshSections(ref Sections, section, PixelScale);
		}
		/// <summary>
		/// Transition editor for the selected second-track keyframe, using CurveKind.Second; the
		/// record has the same fields as ApplyFirstTransition.
		/// </summary>
		void ApplySecondTransition(object sender, MouseButtonEventArgs e)
		{ 
			int section = SectionList.SelectedIndex;
			int index = MomentList.SelectedIndex;
			double center = Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Shift;
			double tension = Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Skew;
			double value = Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Value;
			double span = Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Scale;
			Alignment curve = Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Style;
			ItemKind easing = Sections[section].MultiZone.SecondTrack.Keyframes[index].Key.Kind;
			suppressUpdates = true;
			if (MultiLateralUnitCombo.SelectedIndex != 8) MultiLateralUnitCombo.SelectedIndex = 8;
			suppressUpdates = false;
			timewarpTransition.ShowTransition(curve, CurveKind.Second, center, tension, span, section, index);
			RecordChange(new ElementDescriptor(EditKind.Second, section, index, value, value, center, timewarpTransition.GetCenter(), tension, timewarpTransition.GetTension(), easing, ItemKind.Transcendental, curve, timewarpTransition.GetTransitionKind()));
		}
		/// <summary>
		/// Inserts a second-track keyframe at the selected index, pushing the selected one down.
		/// </summary>
		void InsertSecondKeyframeBefore(object sender, RoutedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			int index = MomentList.SelectedIndex;
			InsertSecondSlice(section, index);
		}
		/// <summary>
		/// Inserts a second-track keyframe just after the selected one.
		/// </summary>
		void InsertSecondKeyframeAfter(object sender, RoutedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			int index = MomentList.SelectedIndex;
			InsertSecondSlice(section, index + 1);
		}

		/// <summary>
		/// Same as SelectFirstTrackColor for the third track: Tag becomes 2 and the slider shows
		/// the time of LoadList's selected keyframe.
		/// </summary>
		void SelectThirdTrackColor(object sender, MouseButtonEventArgs e)
		{
			if (Keyboard.Modifiers == ModifierKeys.Control) {
				e.Handled = true;
				return; }

			if ((int)FirstPointSlider.Tag != 2)
			{
				MultiBorder.Background = new SolidColorBrush(Color.FromArgb(255, 255, 178, 0));
				FirstPointSlider.Tag = 2;
			}
			suppressUpdates = true;
			FirstPointSlider.Value = Sections[SectionList.SelectedIndex].MultiZone.ThirdTrack.Keyframes[LoadList.SelectedIndex].Time;
			FirstPointNumeric.ValueNoEvent = FirstPointSlider.Value;
			suppressUpdates = false;
		}

		/// <summary>
		/// Loads the selected third-track keyframe into the MultiNormal controls, using the same
		/// guards and the same divide-by-9.80665 display as the second track.
		/// </summary>
		void OnThirdTrackSelected(object sender, SelectionChangedEventArgs e)
		{
			e.Handled = true;
			int section = SectionList.SelectedIndex;
			int first = FirstPointList.SelectedIndex;
			int second = MomentList.SelectedIndex;
			int third = LoadList.SelectedIndex;

			if (Sections == null || suppressUpdates || third < 0) return;

			suppressUpdates = true;
			if ((int)FirstPointSlider.Tag == 2)
			{
				FirstPointSlider.Value = Sections[section].MultiZone.ThirdTrack.Keyframes[third].Time;
				FirstPointNumeric.ValueNoEvent = FirstPointSlider.Value;
			}
			MultiNormalInput.ValueNoEvent = -Sections[section].MultiZone.ThirdTrack.Keyframes[third].Key.Value / -9.80665;
			MultiNormalSlider.Value = MultiNormalInput.Value;
			MultiNormalUnitCombo.SelectedIndex = (int)Sections[section].MultiZone.ThirdTrack.Keyframes[third].Key.Kind;

			UpdateDetailLabels(section, first, second, third);
			suppressUpdates = false;

		}

		void AddThirdTrackKeyframe(object sender, RoutedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			InsertThirdSlice(section, LoadList.Items.Count);
		}
		/// <summary>
		/// Deletes the selected third-track keyframe; numMultiTime_ValueChanged realigns the times,
		/// records them and redraws.
		/// </summary>
		void RemoveThirdTrackKeyframe(object sender, RoutedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			int index = LoadList.SelectedIndex;
			RecordChange(new ElementDescriptor(EditKind.KeyframeRemoved, EditKind.Third, section, index, Sections[section].MultiZone.ThirdTrack.Keyframes[index].Clone()));
			Sections[section].MultiZone.ThirdTrack.Keyframes.RemoveAt(index);
			LoadList.Items.Refresh();
			if (index == 0) LoadList.SelectedIndex = 0;
			else LoadList.SelectedIndex = index - 1;

			numMultiTime_ValueChanged(null, null);
			if (LoadList.Items.Count == 1)
			{
				RemoveLoadButton.IsEnabled = false;
			}
		}

		/// <summary>
		/// Drag handler for the third track's value slider; CommitThirdRoll closes the record this
		/// opens.
		/// </summary>
		void OnThirdRollChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (suppressUpdates) return;
			int section = SectionList.SelectedIndex;
			int index = LoadList.SelectedIndex;
			if (activeUndoRecord == null && recordEdits) activeUndoRecord = new ElementDescriptor(EditKind.Third, section, index, Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Value, double.NaN, (ItemKind)MultiNormalUnitCombo.SelectedIndex);
			MultiNormalInput.ValueNoEvent = MultiNormalSlider.Value;

			Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Value = -MultiNormalInput.Value * -9.80665;

			RefreshSections(ref Sections, section, PixelScale);
		}
		void CommitThirdRoll(object sender, MouseButtonEventArgs e)
		{
			if (activeUndoRecord == null) return;
			activeUndoRecord.PrimaryPair.After.Value = -MultiNormalInput.Value * -9.80665;
			RecordChange(activeUndoRecord);
			activeUndoRecord = null;
		}
		/// <summary>
		/// Animated reset for the third track. With Shift the target is Initial / -9.80665, which
		/// stores -Initial, the recorded after-value; otherwise it goes to 0.
		/// </summary>
		void AnimateThirdRoll(object sender, MouseButtonEventArgs e)
		{
			if (Keyboard.Modifiers == ModifierKeys.Shift)
			{
				recordEdits = false;
				int section = SectionList.SelectedIndex;
				int index = LoadList.SelectedIndex;
				double target = Sections[section].MultiZone.ThirdTrack.Keyframes[index].Position.Initial / -9.80665;
				RecordChange(new ElementDescriptor(EditKind.Third, section, index, Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Value, -Sections[section].MultiZone.ThirdTrack.Keyframes[index].Position.Initial, (ItemKind)MultiNormalUnitCombo.SelectedIndex));
				DoubleAnimation animation = new DoubleAnimation(MultiNormalSlider.Value, target, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
				animation.Completed += EnableRecording;
				MultiNormalSlider.BeginAnimation(Slider.ValueProperty, animation, HandoffBehavior.SnapshotAndReplace);
				MultiNormalSlider.Value = target;
			}
			else if (MultiNormalSlider.Value != 0)
			{
				recordEdits = false;
				int section = SectionList.SelectedIndex;
				int index = LoadList.SelectedIndex;
				RecordChange(new ElementDescriptor(EditKind.Third, section, index, Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Value, 0.0, (ItemKind)MultiNormalUnitCombo.SelectedIndex));
				DoubleAnimation animation = new DoubleAnimation(MultiNormalSlider.Value, 0, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
				animation.Completed += EnableRecording;
				MultiNormalSlider.BeginAnimation(Slider.ValueProperty, animation, HandoffBehavior.SnapshotAndReplace);
				MultiNormalSlider.Value = 0;
			}
		}
		/// <summary>
		/// Handles a typed value for the third track through MultiNormalInput, recording one change
		/// at once and then writing the keyframe.
		/// </summary>
		void numMultiLateral_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			int index = LoadList.SelectedIndex;
			double oldValue = Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Value;
			double newValue = -MultiNormalInput.Value * -9.80665;

			suppressUpdates = true;
			MultiNormalSlider.Value = MultiNormalInput.Value;
			suppressUpdates = false;

			RecordChange(new ElementDescriptor(EditKind.Third, section, index, oldValue, newValue, (ItemKind)MultiNormalUnitCombo.SelectedIndex));
			Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Value = newValue;
			RefreshSections(ref Sections, section, PixelScale);
		}

		/// <summary>
		/// Unit change for the selected third-track keyframe, recorded before the model is written.
		/// </summary>
		void OnThirdRollEasingChanged(object sender, SelectionChangedEventArgs e)
		{
			if (suppressUpdates || Sections == null) return;
			int section = SectionList.SelectedIndex;
			int index = LoadList.SelectedIndex;
			RecordChange(new ElementDescriptor(EditKind.Third, section, index, Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Value, Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Kind, (ItemKind)MultiNormalUnitCombo.SelectedIndex));
			Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Kind = (ItemKind)MultiNormalUnitCombo.SelectedIndex;
			RefreshSections(ref Sections, section, PixelScale);
		}

		/// <summary>
		/// Transition editor for the selected third-track keyframe, using CurveKind.Third.
		/// </summary>
		void ApplyThirdTransition(object sender, MouseButtonEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			int index = LoadList.SelectedIndex;
			double center = Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Shift;
			double tension = Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Skew;
			double value = Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Value;
			double span = Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Scale;
			Alignment curve = Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Style;
			ItemKind easing = Sections[section].MultiZone.ThirdTrack.Keyframes[index].Key.Kind;
			suppressUpdates = true;
			if (MultiNormalUnitCombo.SelectedIndex != 8) MultiNormalUnitCombo.SelectedIndex = 8;
			suppressUpdates = false;
			timewarpTransition.ShowTransition(curve, CurveKind.Third, center, tension, span, section, index);
			RecordChange(new ElementDescriptor(EditKind.Third, section, index, value, value, center, timewarpTransition.GetCenter(), tension, timewarpTransition.GetTension(), easing, ItemKind.Transcendental, curve, timewarpTransition.GetTransitionKind()));
		}
		/// <summary>
		/// Inserts a third-track keyframe at the selected index.
		/// </summary>
		void InsertThirdKeyframeBefore(object sender, RoutedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			int index = LoadList.SelectedIndex;
			InsertThirdSlice(section, index);
		}
		/// <summary>
		/// Inserts a third-track keyframe just after the selected one.
		/// </summary>
		void InsertThirdKeyframeAfter(object sender, RoutedEventArgs e)
		{
			int section = SectionList.SelectedIndex;
			int index = LoadList.SelectedIndex;
			InsertThirdSlice(section, index + 1);
		}

		/// <summary>
		/// Drag handler for the shared time slider. It writes the time into the selected keyframe
		/// of the track named by Tag, realigns the other tracks, and redraws. The first move opens
		/// a record holding all three selected times with NaN after-values; CommitAllTracks
		/// completes it on mouse-up.
		/// </summary>
		void OnKeyframeValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (FirstPointSlider.Tag == null || suppressUpdates) return;
			int track = (int)FirstPointSlider.Tag;
			int section = SectionList.SelectedIndex;
			// Slider times are rounded to two places, so 0.4567 becomes 0.46 and is shown in the
			// box without raising its event.
			double time = Math.Round(FirstPointSlider.Value, 2);

			FirstPointNumeric.ValueNoEvent = time;
			int first = FirstPointList.SelectedIndex;
			int second = MomentList.SelectedIndex;
			int third = LoadList.SelectedIndex;

			double firstTime = Sections[section].MultiZone.FirstTrack.Keyframes[first].Time;
			double secondTime = Sections[section].MultiZone.SecondTrack.Keyframes[second].Time;
			double thirdTime = Sections[section].MultiZone.ThirdTrack.Keyframes[third].Time;

			// All three times are captured, not only the active track's, because
			// AlignSelectedTimes below can move the other tracks too.
			if (activeUndoRecord == null && recordEdits) activeUndoRecord = new ElementDescriptor(section, first, firstTime, double.NaN, second, secondTime, double.NaN, third, thirdTime, double.NaN, (ItemKind)CurveTypeCombo.SelectedIndex);
			switch (track)
			{
				case 0:
					Sections[section].MultiZone.FirstTrack.Keyframes[first].Time = time;
					// StepCount follows the time at PixelScale steps per unit; with PixelScale
					// 100, time 0.46 gives 46.
					Sections[section].MultiZone.FirstTrack.Keyframes[first].StepCount = (int)Math.Round(time * PixelScale);
					FirstPointList.Items.Refresh();
					break;
				case 1:
					Sections[section].MultiZone.SecondTrack.Keyframes[second].Time = time;
					Sections[section].MultiZone.SecondTrack.Keyframes[second].StepCount = (int)Math.Round(time * PixelScale);
					MomentList.Items.Refresh();
					break;
				case 2:
					Sections[section].MultiZone.ThirdTrack.Keyframes[third].Time = time;
					Sections[section].MultiZone.ThirdTrack.Keyframes[third].StepCount = (int)Math.Round(time * PixelScale);
					LoadList.Items.Refresh();
					break;
			}

			// The three check boxes choose which tracks are kept aligned; this runs after the
			// active track is written so the others can follow its new time.
			AlignSelectedTimes(FirstLockCheck.IsChecked.Value, MomentAutoCheck.IsChecked.Value, LoadAutoCheck.IsChecked.Value);
			RefreshSections(ref Sections, section, PixelScale);
		}
		/// <summary>
		/// Applies the time box value to the active track's selected keyframe, realigns, and
		/// records the change at once. RemoveXTrackKeyframe also calls it with null arguments to
		/// resync after a deletion.
		/// </summary>
		void numMultiTime_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			if (Sections == null) return;
			int track = (int)FirstPointSlider.Tag;
			int section = SectionList.SelectedIndex;

			// Held for the whole handler so moving the slider here does not re-enter
			// OnKeyframeValueChanged and open a drag record.
			suppressUpdates = true;
			// Unlike the slider path, the box value is used as is, without rounding to two places.
			double nudMultiTimeValue = FirstPointNumeric.Value;
			FirstPointSlider.Value = nudMultiTimeValue;
			int first = FirstPointList.SelectedIndex;
			int second = MomentList.SelectedIndex;
			int third = LoadList.SelectedIndex;

			double firstTime = Sections[section].MultiZone.FirstTrack.Keyframes[first].Time;
			double secondTime = Sections[section].MultiZone.SecondTrack.Keyframes[second].Time;
			double thirdTime = Sections[section].MultiZone.ThirdTrack.Keyframes[third].Time;

			double newFirstTime, newSecondTime, newThirdTime;
			switch (track)
			{
				case 0:
					Sections[section].MultiZone.FirstTrack.Keyframes[first].Time = nudMultiTimeValue;
					Sections[section].MultiZone.FirstTrack.Keyframes[first].StepCount = (int)Math.Round(nudMultiTimeValue * PixelScale);
					FirstPointList.Items.Refresh();
					break;
				case 1:
					Sections[section].MultiZone.SecondTrack.Keyframes[second].Time = nudMultiTimeValue;
					Sections[section].MultiZone.SecondTrack.Keyframes[second].StepCount = (int)Math.Round(nudMultiTimeValue * PixelScale);
					MomentList.Items.Refresh();
					break;
				case 2:
					Sections[section].MultiZone.ThirdTrack.Keyframes[third].Time = nudMultiTimeValue;
					Sections[section].MultiZone.ThirdTrack.Keyframes[third].StepCount = (int)Math.Round(nudMultiTimeValue * PixelScale);
					LoadList.Items.Refresh();
					break;
			}

			AlignSelectedTimes(FirstLockCheck.IsChecked.Value, MomentAutoCheck.IsChecked.Value, LoadAutoCheck.IsChecked.Value);

			// New times are read after AlignSelectedTimes, so the record holds any change it made
			// to the tracks that were not edited directly.
			newFirstTime = Sections[section].MultiZone.FirstTrack.Keyframes[first].Time;
			newSecondTime = Sections[section].MultiZone.SecondTrack.Keyframes[second].Time;
			newThirdTime = Sections[section].MultiZone.ThirdTrack.Keyframes[third].Time;

			RecordChange(new ElementDescriptor(section, first, firstTime, newFirstTime, second, secondTime, newSecondTime, third, thirdTime, newThirdTime, (ItemKind)CurveTypeCombo.SelectedIndex));
			RefreshSections(ref Sections, section, PixelScale);
			suppressUpdates = false;
		}

		/// <summary>
		/// Mouse-up on the time slider: fills the record opened by OnKeyframeValueChanged with the
		/// three selected keyframes' current times, which already include any alignment, then
		/// records it.
		/// </summary>
		void CommitAllTracks(object sender, MouseButtonEventArgs e)
		{
			if (activeUndoRecord == null) return;
			int section = SectionList.SelectedIndex;
			int first = FirstPointList.SelectedIndex;
			int second = MomentList.SelectedIndex;
			int third = LoadList.SelectedIndex;
			double firstTime = Sections[section].MultiZone.FirstTrack.Keyframes[first].Time;
			double secondTime = Sections[section].MultiZone.SecondTrack.Keyframes[second].Time;
			double thirdTime = Sections[section].MultiZone.ThirdTrack.Keyframes[third].Time;
			activeUndoRecord.PrimaryPair.After.Value = firstTime;
			activeUndoRecord.SecondaryPair.After.Value = secondTime;
			activeUndoRecord.TertiaryPair.After.Value = thirdTime;

			RecordChange(activeUndoRecord);
			activeUndoRecord = null;
		}
		/// <summary>
		/// Animates the time slider to 1 and records the resulting times of all three selected
		/// keyframes as one change. It does nothing when the slider is already at 1.
		/// </summary>
		void AnimateTimeToFull(object sender, MouseButtonEventArgs e)
		{
			if (FirstPointSlider.Value == 1) { return; }
			// Cleared so the slider handler writes times without opening a drag record;
			// EnableRecording is attached to the animation's Completed event.
			recordEdits = false;
			int section = SectionList.SelectedIndex;
			int first = FirstPointList.SelectedIndex;
			int second = MomentList.SelectedIndex;
			int third = LoadList.SelectedIndex;
			double firstTime = Sections[section].MultiZone.FirstTrack.Keyframes[first].Time;
			double secondTime = Sections[section].MultiZone.SecondTrack.Keyframes[second].Time;
			double thirdTime = Sections[section].MultiZone.ThirdTrack.Keyframes[third].Time;

			DoubleAnimation animation = new DoubleAnimation(FirstPointSlider.Value, 1, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
			animation.Completed += EnableRecording;
			// The base value is set and the new times are read before the animation holds the
			// property, so the slider handler has already written them; recordEdits stays false,
			// so no drag record is opened. The animation ends on the same base value.
			FirstPointSlider.Value = 1;

			double newFirstTime = Sections[section].MultiZone.FirstTrack.Keyframes[first].Time;
			double newSecondTime = Sections[section].MultiZone.SecondTrack.Keyframes[second].Time;
			double newThirdTime = Sections[section].MultiZone.ThirdTrack.Keyframes[third].Time;
			FirstPointSlider.BeginAnimation(Slider.ValueProperty, animation);

			RecordChange(new ElementDescriptor(section, first, firstTime, newFirstTime, second, secondTime, newSecondTime, third, thirdTime, newThirdTime, (ItemKind)CurveTypeCombo.SelectedIndex));
		}
	}
}
