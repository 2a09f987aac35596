/*
 * Handles the editor's input for the selected section: three keyframe point lists, the straight
 * part's length, roll, roll type and speed, and the curved part's angle, lead-in, lead-out,
 * direction, radius, roll and speed. Each handler reads the section index from SectionList,
 * changes that entry of Sections and then calls RefreshSections to rebuild it at PixelScale.
 * Single actions record a before-state through RecordChange at once. Slider drags instead open
 * activeUndoRecord on their first value change and close it in the matching drag-end or numeric
 * handler, after the final value is filled in. The shared suppressUpdates flag is raised while
 * code sets a control itself, so handlers that check it skip recording and rebuilding; recordEdits
 * is cleared during the straight length and roll reset animations so the animated slider opens no
 * drag record.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace newton2
{
    public partial class Window1 : Window
    {
        #region Point lists
        /// <summary>
        /// Select and load a track piece
        /// </summary>
        private void OnTrackSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns before anything else when no sections are loaded or while code is setting
            // the controls itself, so a programmatic selection adds no undo entry and no rebuild.
            if (Sections == null || suppressUpdates) return;
            // All four selected indices are read up front. The three point indices pick which
            // keyframe of each track has its time stored in the undo entry, next to the section
            // index.
            int b_index = SectionList.SelectedIndex;
            int grp1_index = FirstPointList.SelectedIndex;
            int grp2_index = MomentList.SelectedIndex;
            int grp3_index = LoadList.SelectedIndex;

            // Current times of the selected keyframe in each of the three tracks, kept so the undo
            // entry describes the section as it was.
            double o_start = Sections[b_index].MultiZone.FirstTrack.Keyframes[grp1_index].Time;
            double o_outer = Sections[b_index].MultiZone.SecondTrack.Keyframes[grp2_index].Time;
            double o_inner = Sections[b_index].MultiZone.ThirdTrack.Keyframes[grp3_index].Time;

            // Add undo item
            RecordChange(new ElementDescriptor(EditKind.Element, b_index, grp1_index, o_start, grp2_index, o_outer, grp3_index, o_inner,
                (ItemKind)Sections[b_index].Mode(), (ItemKind)CurveTypeCombo.SelectedIndex));

            // The undo entry above carries the old mode, read before this line, and the new combo
            // index, so the mode may only be changed after RecordChange has run.
            Sections[b_index].Mode((Toggle)CurveTypeCombo.SelectedIndex);

            // Rebuilds the section with the new mode at the current PixelScale; the ref argument
            // allows RefreshSections to reassign the Sections array itself.
            RefreshSections(ref Sections, b_index, PixelScale);
        }

        /// <summary>
        /// Runs when the first list's lock is turned on: greys out and disables the list and its
        /// add and remove buttons, then marks the track as locked through MultiZone.IsReady.
        /// </summary>
        private void OnFirstPointsLocked(object sender, RoutedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            // The visual lock is applied before the suppressUpdates check, so a lock set by code
            // still disables the list, while only an unsuppressed change touches the model and the
            // lock checks.
            FirstPointList.Opacity = 0.5;
            FirstPointList.IsEnabled = false;
            AddForceButton.IsEnabled = false;
            RemoveForceButton.IsEnabled = false;
            if (suppressUpdates) return;
            Sections[b_index].MultiZone.IsReady = true;
            // Passes true for this track and the current state of the other two checkboxes, so all
            // three lock states are reported together.
            UpdateLockChecks(true, MomentAutoCheck.IsChecked.Value, LoadAutoCheck.IsChecked.Value);

            // Once locked, this track's total time is compared with the other two; if it is
            // shorter than either, numMultiTime_ValueChanged is called with null arguments. Totals
            // of 3.0, 4.0 and 2.5 for the first, second and third tracks trigger the call because
            // 3.0 < 4.0.
            double o_start = Sections[b_index].MultiZone.FirstTrack.TotalTime();

            if (o_start < Sections[b_index].MultiZone.SecondTrack.TotalTime() || o_start < Sections[b_index].MultiZone.ThirdTrack.TotalTime())
                numMultiTime_ValueChanged(null, null);
        }

        /// <summary>
        /// Same steps as the first-list lock, applied to the moment list and its buttons, with
        /// MultiZone.IsDirty as the model flag.
        /// </summary>
        private void OnSecondPointsLocked(object sender, RoutedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            MomentList.Opacity = 0.5;
            MomentList.IsEnabled = false;
            AddMomentButton.IsEnabled = false;
            RemoveMomentButton.IsEnabled = false;
            if (suppressUpdates) return;
            Sections[b_index].MultiZone.IsDirty = true;
            UpdateLockChecks(FirstLockCheck.IsChecked.Value, true, LoadAutoCheck.IsChecked.Value);

            double o_outer = Sections[b_index].MultiZone.SecondTrack.TotalTime();

            if (o_outer < Sections[b_index].MultiZone.FirstTrack.TotalTime() || o_outer < Sections[b_index].MultiZone.ThirdTrack.TotalTime())
                numMultiTime_ValueChanged(null, null);
        }

        /// <summary>
        /// Same steps as the first-list lock, applied to the load list and its buttons, with
        /// MultiZone.IsLoaded as the model flag.
        /// </summary>
        private void OnThirdPointsLocked(object sender, RoutedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            LoadList.Opacity = 0.5;
            LoadList.IsEnabled = false;
            AddLoadButton.IsEnabled = false;
            RemoveLoadButton.IsEnabled = false;
            if (suppressUpdates) return;
            Sections[b_index].MultiZone.IsLoaded = true;
            UpdateLockChecks(FirstLockCheck.IsChecked.Value, MomentAutoCheck.IsChecked.Value, true);

            double o_inner = Sections[b_index].MultiZone.ThirdTrack.TotalTime();

            if (o_inner < Sections[b_index].MultiZone.FirstTrack.TotalTime() || o_inner < Sections[b_index].MultiZone.SecondTrack.TotalTime())
                numMultiTime_ValueChanged(null, null);
        }

        /// <summary>
        /// Reverses OnThirdPointsLocked: restores full opacity, the list and its add button, clears
        /// IsLoaded and reports the new lock states. Unlike the lock handler it has no
        /// suppressUpdates check, so it also changes the model when code clears the checkbox.
        /// </summary>
        private void OnThirdPointsUnlocked(object sender, RoutedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            LoadList.Opacity = 1.0;
            LoadList.IsEnabled = true;
            AddLoadButton.IsEnabled = true;
            // The remove button comes back only when the list holds more than one item. Unlocking a
            // single-point list leaves it disabled.
            if (LoadList.Items.Count > 1) RemoveLoadButton.IsEnabled = true;
            Sections[b_index].MultiZone.IsLoaded = false;
            UpdateLockChecks(FirstLockCheck.IsChecked.Value, MomentAutoCheck.IsChecked.Value, false);
        }

        /// <summary>
        /// Mirror of the load-list unlock for the moment list: clears IsDirty, and the remove
        /// button returns only when more than one item is listed.
        /// </summary>
        private void OnSecondPointsUnlocked(object sender, RoutedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            MomentList.Opacity = 1.0;
            MomentList.IsEnabled = true;
            AddMomentButton.IsEnabled = true;
            if (MomentList.Items.Count > 1) RemoveMomentButton.IsEnabled = true;
            Sections[b_index].MultiZone.IsDirty = false;
            UpdateLockChecks(FirstLockCheck.IsChecked.Value, false, LoadAutoCheck.IsChecked.Value);
        }

        /// <summary>
        /// Mirror of the load-list unlock for the first list: clears IsReady, and the remove button
        /// returns only when more than one item is listed.
        /// </summary>
        private void OnFirstPointsUnlocked(object sender, RoutedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            FirstPointList.Opacity = 1.0;
            FirstPointList.IsEnabled = true;
            AddForceButton.IsEnabled = true;
            if (FirstPointList.Items.Count > 1) RemoveForceButton.IsEnabled = true;
            Sections[b_index].MultiZone.IsReady = false;
            UpdateLockChecks(false, MomentAutoCheck.IsChecked.Value, LoadAutoCheck.IsChecked.Value);
        }

        /// <summary>
        /// Shift the spacing between two neighbouring points of the first list
        /// </summary>
        private void DragFirstPoint(object sender, MouseEventArgs e)
        {
            // Runs on every mouse move over an item of the first list. Only a Shift-held drag on
            // the selected item edits anything; in every other case the cursor goes back to the
            // arrow and nothing changes.
            ListBoxItem i_from_listbox = (ListBoxItem)sender;

            if (Keyboard.Modifiers != ModifierKeys.Shift || !i_from_listbox.IsSelected)
            {
                i_from_listbox.Cursor = Cursors.Arrow;
                return;
            }
            // The resize cursor shows as soon as Shift is held over the selected item, before the
            // button is pressed.
            i_from_listbox.Cursor = Cursors.SizeWE;

            if (e.LeftButton != MouseButtonState.Pressed) return;
            // Position relative to the item picks the neighbour: the left half pairs the item with
            // the one before it, the right half with the one after it.
            Point current_position = e.GetPosition(i_from_listbox);

            int b_index = SectionList.SelectedIndex;
            // The item is found by its Content in the list's Items, and that index is used
            // directly as the keyframe index in FirstTrack.
            int item_index = FirstPointList.Items.IndexOf(i_from_listbox.Content);

            int closest;
            double center = 0.5 * i_from_listbox.ActualWidth;
            if (current_position.X <= center)
                closest = item_index - 1;
            else
                closest = item_index + 1;

            // The step is measured in window coordinates against lastMousePosition2, which
            // BeginPointDrag sets on press and each move updates. 200 pixels equal one time unit,
            // so a 40-pixel move to the right gives a change of 0.2.
            current_position = e.GetPosition(this);
            double change_amount = (current_position.X - lastMousePosition2.X) / 200.0;

            // The last position is stored before the bounds and length checks, so the movement of
            // a rejected step is not carried into the next one.
            lastMousePosition2 = current_position;

            // No neighbour exists past the list ends: the left half of the first item and the
            // right half of the last item do nothing.
            if (closest < 0 || closest >= FirstPointList.Items.Count) return;

            // Stops the drag while either of the two keyframe times is at or below 0.1.
            bool length_constraint = (Sections[b_index].MultiZone.FirstTrack.Keyframes[item_index].Time <= 0.1 || Sections[b_index].MultiZone.FirstTrack.Keyframes[closest].Time <= 0.1);
            if (length_constraint) return;

            // Only the first accepted move of a drag opens the undo record, with both start times
            // and NaN finals; EndPointDrag fills in the finals on release.
            if (activeUndoRecord == null)
            {
                KeyframeDrag piece = new KeyframeDrag(item_index, closest,
                    Sections[b_index].MultiZone.FirstTrack.Keyframes[item_index].Time, double.NaN,
                    Sections[b_index].MultiZone.FirstTrack.Keyframes[closest].Time, double.NaN);
                // EditKind.First tells EndPointDrag which track to read the final times from.
                activeUndoRecord = new ElementDescriptor(b_index, piece, EditKind.First);
            }

            // suppressUpdates is raised while the slider and numeric are written below, so
            // handlers that check it do not react to these writes.
            suppressUpdates = true;
            // Time moves from one keyframe to the other, so their sum is kept. With the neighbour
            // on the left (item 2 at 1.0, item 1 at 0.5) and a change of 0.2, the item drops to
            // 0.8 and the neighbour rises to 0.7, still 1.5 together; with the neighbour on the
            // right the signs swap.
            if (item_index > closest)
            {
                Sections[b_index].MultiZone.FirstTrack.Keyframes[item_index].Time -= change_amount;
                Sections[b_index].MultiZone.FirstTrack.Keyframes[closest].Time += change_amount;
            }
            else
            {
                Sections[b_index].MultiZone.FirstTrack.Keyframes[item_index].Time += change_amount;
                Sections[b_index].MultiZone.FirstTrack.Keyframes[closest].Time -= change_amount;
            }

            // The slider shows the dragged keyframe's new time, and ValueNoEvent copies it to the
            // numeric box.
            FirstPointSlider.Value = Sections[b_index].MultiZone.FirstTrack.Keyframes[item_index].Time;
            FirstPointNumeric.ValueNoEvent = FirstPointSlider.Value;
            // Step counts follow the new times as rounded time times PixelScale: a time of 0.8 at
            // a PixelScale of 50 gives 40 steps.
            Sections[b_index].MultiZone.FirstTrack.Keyframes[item_index].StepCount = (int)Math.Round(FirstPointSlider.Value * PixelScale);
            Sections[b_index].MultiZone.FirstTrack.Keyframes[closest].StepCount = (int)Math.Round(Sections[b_index].MultiZone.FirstTrack.Keyframes[closest].Time * PixelScale);

            suppressUpdates = false;
            // The flag is lowered before the rebuild so RefreshSections runs normally;
            // Items.Refresh then redraws the list entries with their new values.
            RefreshSections(ref Sections, b_index, PixelScale);
            FirstPointList.Items.Refresh();
        }

        /// <summary>
        /// Runs on mouse press over a list item: stores the press position in window coordinates as
        /// the base for the first drag step, and with Shift held captures the mouse to the item so
        /// it keeps receiving mouse input when the pointer leaves it.
        /// </summary>
        private void BeginPointDrag(object sender, MouseEventArgs e)
        {
            lastMousePosition2 = e.GetPosition(this);

            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                ListBoxItem i_from_listbox = sender as ListBoxItem;
                i_from_listbox.CaptureMouse();

                i_from_listbox.CaptureMouse();
            }
        }

        /// <summary>
        /// On release, frees any mouse capture and then completes the open point-drag record, if
        /// there is one. The record's Id is the section index and its DragData holds the two
        /// keyframe indices saved when the drag began.
        /// </summary>
        private void EndPointDrag(object sender, MouseEventArgs e)
        {
            if (Mouse.Captured != null)
            {
                Mouse.Capture(null);
            }
            if (activeUndoRecord == null) return;
            int t = activeUndoRecord.Id;
            int i = activeUndoRecord.DragData.FirstIndex;
            int i2 = activeUndoRecord.DragData.SecondIndex;

            // SecondaryKind picks the track the drag edited, and the current times of both
            // keyframes become the final values; a kind other than these three leaves the finals
            // as they were.
            switch (activeUndoRecord.SecondaryKind)
            {
                case EditKind.First:
                    activeUndoRecord.DragData.FirstTime.Final = Sections[t].MultiZone.FirstTrack.Keyframes[i].Time;
                    activeUndoRecord.DragData.SecondTime.Final = Sections[t].MultiZone.FirstTrack.Keyframes[i2].Time;
                    break;
                case EditKind.Second:
                    activeUndoRecord.DragData.FirstTime.Final = Sections[t].MultiZone.SecondTrack.Keyframes[i].Time;
                    activeUndoRecord.DragData.SecondTime.Final = Sections[t].MultiZone.SecondTrack.Keyframes[i2].Time;
                    break;
                case EditKind.Third:
                    activeUndoRecord.DragData.FirstTime.Final = Sections[t].MultiZone.ThirdTrack.Keyframes[i].Time;
                    activeUndoRecord.DragData.SecondTime.Final = Sections[t].MultiZone.ThirdTrack.Keyframes[i2].Time;
                    break;
            }
            // The finished record goes to the history and the field is cleared, so the next drag
            // opens a fresh one.
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        /// <summary>
        /// Shift the spacing between two neighbouring points of the second list
        /// </summary>
        private void DragSecondPoint(object sender, MouseEventArgs e)
        {
            // Same drag as DragFirstPoint for the moment list and SecondTrack: Shift plus the
            // selected item, the half of the item under the mouse chooses the neighbour, and time
            // moves between the two keyframes.
            ListBoxItem item_from_listbox = (ListBoxItem)sender;

            if (Keyboard.Modifiers != ModifierKeys.Shift || !item_from_listbox.IsSelected)
            {
                item_from_listbox.Cursor = Cursors.Arrow;
                return;
            }
            item_from_listbox.Cursor = Cursors.SizeWE;

            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            Point current_position = e.GetPosition(item_from_listbox);

            int b_index = SectionList.SelectedIndex;
            int item_index = MomentList.Items.IndexOf(item_from_listbox.Content);

            int closest;
            double center = 0.5 * item_from_listbox.ActualWidth;
            if (current_position.X <= center)
                closest = item_index - 1;
            else
                closest = item_index + 1;

            current_position = e.GetPosition(this);
            // As in the first list, 200 window pixels equal one time unit, and the base position
            // moves on even when the step is then rejected.
            double change_amount = (current_position.X - lastMousePosition2.X) / 200.0;
            lastMousePosition2 = current_position;

            if (closest < 0 || closest >= MomentList.Items.Count) return;

            // The same 0.1 limit on both keyframe times applies to this track.
            bool length_constraint = (Sections[b_index].MultiZone.SecondTrack.Keyframes[item_index].Time <= 0.1 || Sections[b_index].MultiZone.SecondTrack.Keyframes[closest].Time <= 0.1);
            if (length_constraint)
                return;

            if (activeUndoRecord == null)
            {
                KeyframeDrag piece = new KeyframeDrag(item_index, closest,
                    Sections[b_index].MultiZone.SecondTrack.Keyframes[item_index].Time, double.NaN,
                    Sections[b_index].MultiZone.SecondTrack.Keyframes[closest].Time, double.NaN);
                // EditKind.Second routes the finals in EndPointDrag to SecondTrack.
                activeUndoRecord = new ElementDescriptor(b_index, piece, EditKind.Second);
            }

            suppressUpdates = true;
            if (item_index > closest)
            {
                Sections[b_index].MultiZone.SecondTrack.Keyframes[item_index].Time -= change_amount;
                Sections[b_index].MultiZone.SecondTrack.Keyframes[closest].Time += change_amount;
            }
            else
            {
                Sections[b_index].MultiZone.SecondTrack.Keyframes[item_index].Time += change_amount;
                Sections[b_index].MultiZone.SecondTrack.Keyframes[closest].Time -= change_amount;
            }

            // The dragged keyframe's new time is shown on FirstPointSlider and its numeric box,
            // and both step counts are rounded time times PixelScale.
            FirstPointSlider.Value = Sections[b_index].MultiZone.SecondTrack.Keyframes[item_index].Time;
            FirstPointNumeric.ValueNoEvent = FirstPointSlider.Value;
            Sections[b_index].MultiZone.SecondTrack.Keyframes[item_index].StepCount = (int)Math.Round(FirstPointSlider.Value * PixelScale);
            Sections[b_index].MultiZone.SecondTrack.Keyframes[closest].StepCount = (int)Math.Round(Sections[b_index].MultiZone.SecondTrack.Keyframes[closest].Time * PixelScale);

            suppressUpdates = false;
            // Rebuilds the section and redraws the moment list's entries.
            RefreshSections(ref Sections, b_index, PixelScale);
            MomentList.Items.Refresh();
        }

        /// <summary>
        /// Shift the spacing between two neighbouring points of the third list
        /// </summary>
        private void DragThirdPoint(object sender, MouseEventArgs e)
        {
            // Same drag as DragFirstPoint for the load list and ThirdTrack, with the same Shift,
            // selection and neighbour rules.
            ListBoxItem item_from_listbox = (ListBoxItem)sender;

            if (Keyboard.Modifiers != ModifierKeys.Shift || !item_from_listbox.IsSelected)
            {
                item_from_listbox.Cursor = Cursors.Arrow;
                return;
            }
            item_from_listbox.Cursor = Cursors.SizeWE;

            if (e.LeftButton != MouseButtonState.Pressed) return;
            Point current_position = e.GetPosition(item_from_listbox);

            int b_index = SectionList.SelectedIndex;
            int item_index = LoadList.Items.IndexOf(item_from_listbox.Content);
            int closest;
            double center = 0.5 * item_from_listbox.ActualWidth;
            if (current_position.X <= center)
                closest = item_index - 1;
            else
                closest = item_index + 1;


            current_position = e.GetPosition(this);
            // 200 window pixels equal one time unit; the base position is updated before the
            // bounds and length checks.
            double change_amount = (current_position.X - lastMousePosition2.X) / 200.0;
            lastMousePosition2 = current_position;

            if (closest < 0 || closest >= LoadList.Items.Count) return;
            // The same 0.1 limit on both keyframe times applies to this track.
            bool length_constraint = (Sections[b_index].MultiZone.ThirdTrack.Keyframes[item_index].Time <= 0.1 || Sections[b_index].MultiZone.ThirdTrack.Keyframes[closest].Time <= 0.1);
            if (length_constraint) return;
            if (activeUndoRecord == null)
            {
                KeyframeDrag piece = new KeyframeDrag(item_index, closest,
                    Sections[b_index].MultiZone.ThirdTrack.Keyframes[item_index].Time, double.NaN,
                    Sections[b_index].MultiZone.ThirdTrack.Keyframes[closest].Time, double.NaN);
                // EditKind.Third routes the finals in EndPointDrag to ThirdTrack.
                activeUndoRecord = new ElementDescriptor(b_index, piece, EditKind.Third);
            }

            suppressUpdates = true;
            if (item_index > closest)
            {
                Sections[b_index].MultiZone.ThirdTrack.Keyframes[item_index].Time -= change_amount;
                Sections[b_index].MultiZone.ThirdTrack.Keyframes[closest].Time += change_amount;
            }
            else
            {
                Sections[b_index].MultiZone.ThirdTrack.Keyframes[item_index].Time += change_amount;
                Sections[b_index].MultiZone.ThirdTrack.Keyframes[closest].Time -= change_amount;
            }

            // The new time is shown on FirstPointSlider and its numeric box, and both step counts
            // are recomputed from the times at PixelScale.
            FirstPointSlider.Value = Sections[b_index].MultiZone.ThirdTrack.Keyframes[item_index].Time;
            FirstPointNumeric.ValueNoEvent = FirstPointSlider.Value;
            Sections[b_index].MultiZone.ThirdTrack.Keyframes[item_index].StepCount = (int)Math.Round(FirstPointSlider.Value * PixelScale);
            Sections[b_index].MultiZone.ThirdTrack.Keyframes[closest].StepCount = (int)Math.Round(Sections[b_index].MultiZone.ThirdTrack.Keyframes[closest].Time * PixelScale);

            suppressUpdates = false;
            RefreshSections(ref Sections, b_index, PixelScale);
            LoadList.Items.Refresh();
        }
        #endregion

        #region Straight length
        /// <summary>
        /// Runs for every slider value change, from a drag, an animation or code. A drag record
        /// opens only when none is open, updates are not suppressed and recordEdits is set, so a
        /// reset animation or a value pushed from the numeric box opens no drag record.
        /// </summary>
        private void OnStraightLengthSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int b_index = SectionList.SelectedIndex;
            if (b_index < 0) return;
            if (activeUndoRecord == null && !suppressUpdates && recordEdits)
                activeUndoRecord = new ElementDescriptor(b_index, BuildStraightState(ref Sections, b_index));

            // Ratio is the new length over the straight's Length, so a slider value of 50 with a
            // Length of 25 gives 2.0; Reach keeps the slider value itself. A Length of 0 gives an
            // infinite or NaN ratio under double division.
            Sections[b_index].Straight.Ratio = StraightLengthSlider.Value / Sections[b_index].Straight.Length;
            Sections[b_index].Straight.Reach = StraightLengthSlider.Value;
            StraightLengthInput.ValueNoEvent = StraightLengthSlider.Value;
            // The model is updated even when suppressed; only the rebuild is skipped, and the code
            // that raised the flag rebuilds later.
            if (suppressUpdates) return;
            RefreshSections(ref Sections, b_index, PixelScale);
        }

        /// <summary>
        /// On mouse release over the slider, closes the open record with the numeric box's value,
        /// which the slider handler keeps equal to the slider.
        /// </summary>
        private void EndStraightLengthDrag(object sender, MouseButtonEventArgs e)
        {
            if (activeUndoRecord == null) return;
            activeUndoRecord.StraightData.Length.Final = StraightLengthInput.Value;
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        /// <summary>
        /// Moves the slider back to 25.0 with a 250 ms animation and records a single undo entry
        /// for the whole reset; does nothing when the slider is already at 25.0.
        /// </summary>
        private void ResetStraightLength(object sender, MouseButtonEventArgs e)
        {
            if (StraightLengthSlider.Value == 25.0) return;

            // recordEdits is cleared so the slider handler, called for each animated value, opens
            // no drag record; the animation's Completed event is wired to EnableRecording.
            recordEdits = false;
            int b_index = SectionList.SelectedIndex;
            // The state is captured before any value moves and only its final length is set to the
            // target, so the entry spans the old and new lengths.
            StraightState piece_change = BuildStraightState(ref Sections, b_index);
            piece_change.Length.Final = 25.0;
            RecordChange(new ElementDescriptor(b_index, piece_change));

            // create animation for slider
            DoubleAnimation animation = new DoubleAnimation(StraightLengthSlider.Value, 25.0, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
            animation.Completed += new EventHandler(EnableRecording);
            StraightLengthSlider.BeginAnimation(Slider.ValueProperty, animation);

            // With FillBehavior.Stop the animated value is removed when the animation ends and the
            // slider falls back to its local value, which this line sets, so the slider stays at
            // 25.0 afterwards.
            StraightLengthSlider.Value = 25.0;
        }

        /// <summary>
        /// Runs when the length numeric box changes: records the state before the change, then
        /// pushes the value to the slider and into the model.
        /// </summary>
        private void numStraightLength_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            StraightState piece_change = BuildStraightState(ref Sections, b_index);
            RecordChange(new ElementDescriptor(b_index, piece_change));
            // The slider is set under suppressUpdates, so its handler writes the model but opens
            // no drag record and does not rebuild; the single rebuild happens at the end of this
            // method.
            suppressUpdates = true;
            StraightLengthSlider.Value = StraightLengthInput.Value;
            suppressUpdates = false;

            // Same ratio rule as the slider handler, computed from the input value.
            Sections[b_index].Straight.Ratio = StraightLengthInput.Value / Sections[b_index].Straight.Length;
            Sections[b_index].Straight.Reach = StraightLengthSlider.Value;
            RefreshSections(ref Sections, b_index, PixelScale);
        }
        #endregion

        #region Straight roll
        /// <summary>
        /// Same drag-record rules as the length slider: a record opens only when none is open,
        /// updates are not suppressed and recordEdits is set.
        /// </summary>
        private void OnStraightRollSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int b_index = SectionList.SelectedIndex;
            if (b_index < 0) return;
            if (activeUndoRecord == null && !suppressUpdates && recordEdits)
                activeUndoRecord = new ElementDescriptor(b_index, BuildStraightState(ref Sections, b_index));

            // The slider works in degrees and the model in radians: 90 on the slider stores about
            // 1.5708.
            Sections[b_index].Straight.Roll.Value = StraightRollSlider.Value * (Math.PI / 180.0);
            StraightRollInput.ValueNoEvent = StraightRollSlider.Value;

            if (suppressUpdates) return;
            RefreshSections(ref Sections, b_index, PixelScale);
        }

        /// <summary>
        /// Closes the roll drag record with a Clone of the section's current roll as the
        /// after-state; the section is taken from the record's Id rather than the current
        /// selection.
        /// </summary>
        private void EndStraightRollDrag(object sender, MouseButtonEventArgs e)
        {
            if (activeUndoRecord == null) return;
            activeUndoRecord.StraightData.Roll.After = Sections[activeUndoRecord.Id].Straight.Roll.Clone();
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        /// <summary>
        /// A Shift-click sets the roll to the negative of the third point's Initial value; a plain
        /// click sets it to zero. Both record one undo entry and animate the slider over 250 ms
        /// with recordEdits cleared.
        /// </summary>
        private void ResetStraightRoll(object sender, MouseButtonEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                recordEdits = false;

                int b_index = SectionList.SelectedIndex;
                // Initial is in radians and the slider in degrees, so it is divided by π/180 and
                // negated: an Initial of 0.5236 gives a target of about -30.
                double turn = -(Sections[b_index].ThirdPoint().Initial / (Math.PI / 180.0));

                // The after-state is a Clone of the current roll with only its Value replaced, so
                // Kind and the other roll settings pass into the entry unchanged.
                StraightState piece_change = BuildStraightState(ref Sections, b_index);
                piece_change.Roll.After = Sections[b_index].Straight.Roll.Clone();
                piece_change.Roll.After.Value = -Sections[b_index].ThirdPoint().Initial;
                RecordChange(new ElementDescriptor(b_index, piece_change));

                DoubleAnimation animation = new DoubleAnimation(StraightRollSlider.Value, turn, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
                animation.Completed += new EventHandler(EnableRecording);
                // SnapshotAndReplace stops any roll animation already running and starts this one
                // from the slider's current value.
                StraightRollSlider.BeginAnimation(Slider.ValueProperty, animation, HandoffBehavior.SnapshotAndReplace);

                // This local value is what the slider keeps once the FillBehavior.Stop animation
                // ends. The Shift branch has no check for a value already at the target.
                StraightRollSlider.Value = turn;
                return;
            }

            // Plain click: nothing happens when the roll is already zero.
            if (StraightRollSlider.Value != 0.0)
            {
                recordEdits = false;

                int b_index = SectionList.SelectedIndex;
                StraightState piece_change = BuildStraightState(ref Sections, b_index);
                piece_change.Roll.After = Sections[b_index].Straight.Roll.Clone();
                piece_change.Roll.After.Value = 0.0;
                RecordChange(new ElementDescriptor(b_index, piece_change));

                DoubleAnimation animation = new DoubleAnimation(StraightRollSlider.Value, 0.0, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
                animation.Completed += new EventHandler(EnableRecording);
                StraightRollSlider.BeginAnimation(Slider.ValueProperty, animation, HandoffBehavior.SnapshotAndReplace);

                StraightRollSlider.Value = 0.0;
            }
        }

        /// <summary>
        /// Runs when the roll numeric box changes: captures the before-state, pushes the degrees to
        /// the slider under suppressUpdates, writes radians to the model and records the new roll
        /// as the after-state.
        /// </summary>
        private void numStraightRoll_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            double deg2rad = StraightRollInput.Value * (Math.PI / 180.0);
            StraightState roll = BuildStraightState(ref Sections, b_index);

            suppressUpdates = true;
            StraightRollSlider.Value = StraightRollInput.Value;
            suppressUpdates = false;

            Sections[b_index].Straight.Roll.Value = deg2rad;

            // The after-state is cloned only after the roll has been written, so the entry holds
            // the new value.
            roll.Roll.After = Sections[b_index].Straight.Roll.Clone();
            RecordChange(new ElementDescriptor(b_index, roll));

            RefreshSections(ref Sections, b_index, PixelScale);
        }
        #endregion

        #region Straight roll type
        /// <summary>
        /// Applies the combo's index as the straight roll's Kind and records the roll before and
        /// after; ignored while suppressed or with no section selected.
        /// </summary>
        private void OnStraightTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            if (suppressUpdates || b_index < 0) return;

            // The state is built before Kind changes, which keeps the old kind in the entry's
            // before-state.
            StraightState cur_roll = BuildStraightState(ref Sections, b_index);

            Sections[b_index].Straight.Roll.Kind = (ItemKind)StraightTypeCombo.SelectedIndex;
            cur_roll.Roll.After = Sections[b_index].Straight.Roll.Clone();
            RecordChange(new ElementDescriptor(b_index, cur_roll));
            RefreshSections(ref Sections, b_index, PixelScale);
        }

        /// <summary>
        /// Returns the roll type combo to index 8 and passes the previous roll's Style, Shift, Skew
        /// and Scale to timewarpTransition.ShowTransition for this section, then records before and
        /// after states.
        /// </summary>
        private void ResetStraightType(object sender, MouseButtonEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;

            StraightState cur_roll = BuildStraightState(ref Sections, b_index);

            double start_roll = cur_roll.Roll.Before.Shift;
            double end_roll = cur_roll.Roll.Before.Skew;
            double speed = cur_roll.Roll.Before.Scale;

            // The combo changes under suppressUpdates, so OnStraightTypeChanged returns early and
            // adds no second undo entry for the same reset.
            suppressUpdates = true;
            if (StraightTypeCombo.SelectedIndex != 8) StraightTypeCombo.SelectedIndex = 8;
            suppressUpdates = false;
            // The arguments come from the snapshot taken before the combo moved, not from the live
            // section.
            timewarpTransition.ShowTransition(cur_roll.Roll.Before.Style, CurveKind.First, start_roll, end_roll, speed, b_index, -1);

            // store for undo/redo
            cur_roll.Roll.After = Sections[b_index].Straight.Roll.Clone();
            RecordChange(new ElementDescriptor(b_index, cur_roll));
        }
        #endregion

        #region Straight speed
        /// <summary>
        /// Locking the speed records the prior state, sets Straight.IsReady and disables the speed
        /// input; while suppressed it returns first, so the input stays as it was.
        /// </summary>
        private void OnStraightSpeedLocked(object sender, RoutedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            if (suppressUpdates) return;
            RecordChange(new ElementDescriptor(b_index, BuildStraightState(ref Sections, b_index)));
            Sections[b_index].Straight.IsReady = true;
            StraightLeftInput.IsEnabled = false;
            RefreshSections(ref Sections, b_index, PixelScale);
        }

        /// <summary>
        /// Each change of the speed input records the prior state and stores the value as
        /// Scale.Final; no drag record is used, so every change is its own undo entry.
        /// </summary>
        private void numStraightSpeed_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            if (suppressUpdates) return;
            RecordChange(new ElementDescriptor(b_index, BuildStraightState(ref Sections, b_index)));
            Sections[b_index].Straight.Scale.Final = StraightLeftInput.Value;
            RefreshSections(ref Sections, b_index, PixelScale);
        }

        /// <summary>
        /// Re-enables the speed input and copies its current value into Scale.Final before clearing
        /// IsReady, so the unlocked straight uses the value shown in the box.
        /// </summary>
        private void OnStraightSpeedUnlocked(object sender, RoutedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            if (b_index < 0 || suppressUpdates) return;

            RecordChange(new ElementDescriptor(b_index, BuildStraightState(ref Sections, b_index)));
            StraightLeftInput.IsEnabled = true;
            Sections[b_index].Straight.Scale.Final = StraightLeftInput.Value;
            Sections[b_index].Straight.IsReady = false;
            RefreshSections(ref Sections, b_index, PixelScale);
        }
        #endregion

        #region Curve angle
        /// <summary>
        /// Keeps the curve angle and the two lead sliders consistent: lead-in plus lead-out may not
        /// exceed the total angle, then the angle goes to the curve in radians.
        /// </summary>
        private void OnCurveAngleSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int b_index = SectionList.SelectedIndex;
            if (b_index < 0) return;

            // curveAngle, leadIn and leadOut are fields shared by the three angle-related slider
            // handlers, all in degrees.
            curveAngle = CurveAngleSlider.Value;

            CurveAngleNumeric.ValueNoEvent = curveAngle;
            // The lead-in's upper bound is curveAngle - leadOut and the lead-out's lower bound is
            // leadIn - curveAngle, because the lead-out slider holds leadOut negated. With an
            // angle of 60, a lead-in of 15 and a lead-out of 15, the bounds are 45 and -45.
            CurveLeadInSlider.SelectionEnd = curveAngle - leadOut;
            CurveLeadOutSlider.SelectionStart = leadIn - curveAngle;
            // Clamping writes the other sliders' values, which raises their own changed handlers;
            // it runs before the suppressUpdates check so values set by code are kept in range
            // too.
            if (CurveLeadOutSlider.Value < CurveLeadOutSlider.SelectionStart)
                CurveLeadOutSlider.Value = CurveLeadOutSlider.SelectionStart;

            if (CurveLeadInSlider.Value > CurveLeadInSlider.SelectionEnd)
                CurveLeadInSlider.Value = CurveLeadInSlider.SelectionEnd;

            if (suppressUpdates) return;
            // curveRecording gates both the drag record and the rebuild; when it is false the
            // angle still reaches the model, but nothing is recorded or redrawn.
            if (activeUndoRecord == null && recordEdits && curveRecording)
                activeUndoRecord = new ElementDescriptor(b_index, BuildCurvedState(ref Sections, b_index));

            // Degrees become radians: 60 gives about 1.0472.
            Sections[b_index].Curved.TotalAngle(curveAngle * (Math.PI / 180.0));
            if (curveRecording)
                RefreshSections(ref Sections, b_index, PixelScale);
        }

        /// <summary>
        /// Setting the slider runs the slider handler first, which may open a drag record; if one
        /// is open afterwards, the new angles are stored and it is recorded at once.
        /// </summary>
        private void numCurveAngle_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            CurveAngleSlider.Value = CurveAngleNumeric.Value;
            if (activeUndoRecord == null) return;
            StoreNewCurveAngles(ref activeUndoRecord);
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        /// <summary>
        /// Angle.Final holds the slider value in degrees.
        /// </summary>
        private void EndCurveAngleDrag(object sender, MouseButtonEventArgs e)
        {
            if (activeUndoRecord == null) return;
            activeUndoRecord.CurvedData.Angle.Final = CurveAngleSlider.Value;
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        /// <summary>
        /// Resets the angle slider to 60 unless it is there already. AnimateSliderTo receives the
        /// sender cast with as, so a sender that is not a Slider arrives as null.
        /// </summary>
        private void ResetCurveAngle(object sender, MouseButtonEventArgs e)
        {
            double _default = 60.0;
            if (CurveAngleSlider.Value == _default) return;

            int b_index = SectionList.SelectedIndex;

            CurvedState piece_change = BuildCurvedState(ref Sections, b_index);
            // The undo entry is built before the slider moves, so it holds the old state.
            // StoreNewCurveAngles then adds the values after the change.
            ElementDescriptor piece_change_undo = new ElementDescriptor(b_index, piece_change);
            AnimateSliderTo(sender as Slider, _default);
            StoreNewCurveAngles(ref piece_change_undo);
            RecordChange(piece_change_undo);
        }
        #endregion

        #region Curve lead-in
        /// <summary>
        /// Updates leadIn and the lead-out slider's lower bound, clamps both lead sliders, then
        /// applies the lead-in to the curve in radians under the same curveRecording rules as the
        /// angle slider.
        /// </summary>
        private void OnCurveLeadInSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int b_index = SectionList.SelectedIndex;
            if (b_index < 0) return;

            leadIn = CurveLeadInSlider.Value;
            CurveLeadOutSlider.SelectionStart = leadIn - curveAngle;
            CurveLeadInNumeric.ValueNoEvent = leadIn;

            if (CurveLeadOutSlider.Value < CurveLeadOutSlider.SelectionStart)
                CurveLeadOutSlider.Value = CurveLeadOutSlider.SelectionStart;

            // The lead-in is also clamped to its own SelectionEnd, pulling back a value past the
            // limit that the angle and lead-out handlers set.
            if (CurveLeadInSlider.Value > CurveLeadInSlider.SelectionEnd)
                CurveLeadInSlider.Value = CurveLeadInSlider.SelectionEnd;

            if (suppressUpdates) return;

            if (activeUndoRecord == null && recordEdits && curveRecording)
                activeUndoRecord = new ElementDescriptor(b_index, BuildCurvedState(ref Sections, b_index));

            // StartAngle takes radians: a lead-in of 15 gives about 0.2618.
            Sections[b_index].Curved.StartAngle(leadIn * (Math.PI / 180.0));

            if (curveRecording)
                RefreshSections(ref Sections, b_index, PixelScale);
        }

        /// <summary>
        /// Same pattern as numCurveAngle_ValueChanged: the slider handler runs first, and any
        /// record it opened is completed with the new angles.
        /// </summary>
        private void numCurveLeadIn_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            CurveLeadInSlider.Value = CurveLeadInNumeric.Value;

            if (activeUndoRecord == null) return;
            StoreNewCurveAngles(ref activeUndoRecord);
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        /// <summary>
        /// The target depends on the curve angle: 15 when the angle is above 15, otherwise 0. A
        /// curve of 10 resets its lead-in to 0, a curve of 60 to 15.
        /// </summary>
        private void ResetCurveLeadIn(object sender, MouseButtonEventArgs e)
        {
            double _default = 0.0;

            if (CurveAngleSlider.Value > 15.0)
                _default = 15.0;

            if (CurveLeadInSlider.Value == _default) return;

            int b_index = SectionList.SelectedIndex;

            // The record is built before the animation so it holds the old angles;
            // StoreNewCurveAngles adds the new ones afterwards.
            CurvedState piece_change = BuildCurvedState(ref Sections, b_index);
            ElementDescriptor piece_change_undo = new ElementDescriptor(b_index, piece_change);
            AnimateSliderTo(sender as Slider, _default);
            StoreNewCurveAngles(ref piece_change_undo);
            RecordChange(piece_change_undo);
        }

        /// <summary>
        /// Closes the lead-in drag record after storing all the curve's new angles.
        /// </summary>
        private void EndCurveLeadInDrag(object sender, MouseButtonEventArgs e)
        {
            if (activeUndoRecord == null) return;
            StoreNewCurveAngles(ref activeUndoRecord);
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        /// <summary>
        /// The snapshot's LeadInTypes.End is set to the new type before recording, and the same
        /// type is then written to the curve's SecondaryMaterial.Kind.
        /// </summary>
        private void OnCurveLeadInTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            if (b_index < 0 || suppressUpdates) return;

            CurvedState p = BuildCurvedState(ref Sections, b_index);
            p.LeadInTypes.End = (ItemKind)CurveLeadInTypeCombo.SelectedIndex;
            RecordChange(new ElementDescriptor(b_index, p));
            Sections[b_index].Curved.SecondaryMaterial.Kind = (ItemKind)CurveLeadInTypeCombo.SelectedIndex;
            RefreshSections(ref Sections, b_index, PixelScale);
        }
        #endregion

        #region Curve lead-out
        /// <summary>
        /// The slider holds the lead-out negated, so leadOut is its negative: a slider at -15 means
        /// a lead-out of 15. The lead-in's upper bound is updated from it before both sliders are
        /// clamped.
        /// </summary>
        private void OnCurveLeadOutSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int b_index = SectionList.SelectedIndex;
            if (b_index < 0) return;

            leadOut = -CurveLeadOutSlider.Value;
            CurveLeadInSlider.SelectionEnd = curveAngle - leadOut;
            CurveLeadOutNumeric.ValueNoEvent = leadOut;

            if (CurveLeadInSlider.Value > CurveLeadInSlider.SelectionEnd)
                CurveLeadInSlider.Value = CurveLeadInSlider.SelectionEnd;

            if (CurveLeadOutSlider.Value < CurveLeadOutSlider.SelectionStart)
                CurveLeadOutSlider.Value = CurveLeadOutSlider.SelectionStart;

            if (suppressUpdates) return;

            if (activeUndoRecord == null && recordEdits && curveRecording)
                activeUndoRecord = new ElementDescriptor(b_index, BuildCurvedState(ref Sections, b_index));

            // EndAngle gets the positive lead-out in radians.
            Sections[b_index].Curved.EndAngle(leadOut * (Math.PI / 180.0));

            if (curveRecording)
                RefreshSections(ref Sections, b_index, PixelScale);
        }

        /// <summary>
        /// The numeric box shows the positive lead-out, so it is negated for the slider: an entry
        /// of 20 sets the slider to -20, which the slider handler turns back into a leadOut of 20.
        /// </summary>
        private void numCurveLeadOut_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            CurveLeadOutSlider.Value = -CurveLeadOutNumeric.Value;

            if (activeUndoRecord == null) return;
            StoreNewCurveAngles(ref activeUndoRecord);
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        /// <summary>
        /// The target slider value is -15, a lead-out of 15, when the curve angle is above 15,
        /// otherwise 0.
        /// </summary>
        private void ResetCurveLeadOut(object sender, MouseButtonEventArgs e)
        {
            double _default = 0.0;

            if (CurveAngleSlider.Value > 15.0)
                _default = -15.0;

            if (CurveLeadOutSlider.Value == _default) return;

            int b_index = SectionList.SelectedIndex;

            CurvedState piece_change = BuildCurvedState(ref Sections, b_index);
            ElementDescriptor piece_change_undo = new ElementDescriptor(b_index, piece_change);
            AnimateSliderTo(sender as Slider, _default);
            StoreNewCurveAngles(ref piece_change_undo);
            RecordChange(piece_change_undo);
        }

        /// <summary>
        /// Closes the lead-out drag record after storing all the curve's new angles.
        /// </summary>
        private void EndCurveLeadOutDrag(object sender, MouseButtonEventArgs e)
        {
            if (activeUndoRecord == null) return;
            StoreNewCurveAngles(ref activeUndoRecord);
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        /// <summary>
        /// The snapshot's LeadOutTypes.End takes the new type before recording, and the type is
        /// then written to the curve's TertiaryMaterial.Kind.
        /// </summary>
        private void OnCurveLeadOutTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            if (b_index < 0 || suppressUpdates) return;

            CurvedState p = BuildCurvedState(ref Sections, b_index);
            p.LeadOutTypes.End = (ItemKind)CurveLeadOutTypeCombo.SelectedIndex;
            RecordChange(new ElementDescriptor(b_index, p));
            Sections[b_index].Curved.TertiaryMaterial.Kind = (ItemKind)CurveLeadOutTypeCombo.SelectedIndex;
            RefreshSections(ref Sections, b_index, PixelScale);
        }
        #endregion

        #region Curve direction
        /// <summary>
        /// The numeric box mirrors the slider before the suppressUpdates check, so it stays in step
        /// with changes made by code.
        /// </summary>
        private void OnCurveDirectionSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int b_index = SectionList.SelectedIndex;
            CurveDirectionNumeric.ValueNoEvent = CurveDirectionSlider.Value;
            if (suppressUpdates) return;
            if (activeUndoRecord == null && recordEdits && curveRecording)
                activeUndoRecord = new ElementDescriptor(b_index, BuildCurvedState(ref Sections, b_index));

            // Stiffness stores the direction negated and in radians: 30 on the slider gives about
            // -0.5236.
            Sections[b_index].Curved.Stiffness = -CurveDirectionSlider.Value * (Math.PI / 180.0);

            if (curveRecording)
                RefreshSections(ref Sections, b_index, PixelScale);
        }

        /// <summary>
        /// Direction.Final is stored in degrees, as shown in the numeric box.
        /// </summary>
        private void numCurveDirection_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            CurveDirectionSlider.Value = CurveDirectionNumeric.Value;
            if (activeUndoRecord == null) return;
            activeUndoRecord.CurvedData.Direction.Final = CurveDirectionNumeric.Value;
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        /// <summary>
        /// Records an entry whose Direction.Final is 0 before calling AnimateSliderTo, so the
        /// history holds the change as one step.
        /// </summary>
        private void ResetCurveDirection(object sender, MouseButtonEventArgs e)
        {
            double _default = 0.0;

            // nothing to change
            if (CurveDirectionSlider.Value == _default) return;

            int b_index = SectionList.SelectedIndex;

            CurvedState piece_change = BuildCurvedState(ref Sections, b_index);
            piece_change.Direction.Final = _default;
            RecordChange(new ElementDescriptor(b_index, piece_change));

            AnimateSliderTo(sender as Slider, _default);
        }

        /// <summary>
        /// Closes the direction drag record with the slider's value in degrees.
        /// </summary>
        private void EndCurveDirectionDrag(object sender, MouseButtonEventArgs e)
        {
            if (activeUndoRecord == null) return;
            activeUndoRecord.CurvedData.Direction.Final = CurveDirectionSlider.Value;
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }
        #endregion

        #region Curve radius
        /// <summary>
        /// Resolution receives the slider value as is, with no degree conversion, under the same
        /// record and curveRecording rules as the other curve sliders.
        /// </summary>
        private void OnCurveRadiusSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int b_index = SectionList.SelectedIndex;
            if (b_index < 0) return;
            CurveRadiusNumeric.ValueNoEvent = CurveRadiusSlider.Value;
            if (suppressUpdates) return;
            if (activeUndoRecord == null && recordEdits && curveRecording)
                activeUndoRecord = new ElementDescriptor(b_index, BuildCurvedState(ref Sections, b_index));

            Sections[b_index].Curved.Resolution(CurveRadiusSlider.Value);

            if (curveRecording)
                RefreshSections(ref Sections, b_index, PixelScale);
        }

        /// <summary>
        /// After the slider handler has run, any open record takes the numeric value as
        /// Radius.Final and is recorded.
        /// </summary>
        private void numCurveRadius_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            CurveRadiusSlider.Value = CurveRadiusNumeric.Value;
            if (activeUndoRecord == null) return;
            activeUndoRecord.CurvedData.Radius.Final = CurveRadiusNumeric.Value;
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        /// <summary>
        /// Records an entry whose Radius.Final is 20 before calling AnimateSliderTo; nothing
        /// happens when the slider is already at 20.
        /// </summary>
        private void ResetCurveRadius(object sender, MouseButtonEventArgs e)
        {
            double _default = 20.0;

            // nothing to change
            if (CurveRadiusSlider.Value == _default) return;

            int b_index = SectionList.SelectedIndex;

            CurvedState piece_change = BuildCurvedState(ref Sections, b_index);
            piece_change.Radius.Final = _default;
            RecordChange(new ElementDescriptor(b_index, piece_change));

            AnimateSliderTo(sender as Slider, _default);
        }

        private void EndCurveRadiusDrag(object sender, MouseButtonEventArgs e)
        {
            if (activeUndoRecord == null) return;
            activeUndoRecord.CurvedData.Radius.Final = CurveRadiusSlider.Value;
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }
        #endregion

        #region Curve roll
        /// <summary>
        /// The slider's degrees become radians on Curved.Roll.Value: 45 gives about 0.7854.
        /// </summary>
        private void OnCurveRollSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int b_index = SectionList.SelectedIndex;
            CurveRollMini.ValueNoEvent = CurveRollSlider.Value;
            if (suppressUpdates) return;
            if (activeUndoRecord == null && recordEdits && curveRecording)
                activeUndoRecord = new ElementDescriptor(b_index, BuildCurvedState(ref Sections, b_index));

            Sections[b_index].Curved.Roll.Value = CurveRollSlider.Value * (Math.PI / 180.0);

            if (curveRecording)
                RefreshSections(ref Sections, b_index, PixelScale);
        }

        /// <summary>
        /// The after-state is a Clone of the curve's roll taken after the slider handler has
        /// written the new value.
        /// </summary>
        private void numCurveRoll_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            CurveRollSlider.Value = CurveRollMini.Value;
            if (activeUndoRecord == null) return;
            activeUndoRecord.CurvedData.Roll.After = Sections[b_index].Curved.Roll.Clone();
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        /// <summary>
        /// With Shift held the target is the negative of ControlPoint.Initial in degrees, so 0.2618
        /// gives about -15; otherwise the target is 0.
        /// </summary>
        private void ResetCurveRoll(object sender, MouseButtonEventArgs e)
        {
            double _default = 0.0;
            int b_index = SectionList.SelectedIndex;

            if (Keyboard.Modifiers == ModifierKeys.Shift)
                _default = -Sections[b_index].Curved.ControlPoint.Initial / (Math.PI / 180.0);

            // nothing to change
            if (CurveRollSlider.Value == _default) return;

            CurvedState piece_change = BuildCurvedState(ref Sections, b_index);
            piece_change.Roll.After = Sections[b_index].Curved.Roll.Clone();
            // The after-state stores the target back in radians, while AnimateSliderTo receives
            // degrees.
            piece_change.Roll.After.Value = _default * (Math.PI / 180.0);
            RecordChange(new ElementDescriptor(b_index, piece_change));

            AnimateSliderTo(sender as Slider, _default);
        }

        /// <summary>
        /// Closes the roll drag record with a Clone of the currently selected section's roll.
        /// </summary>
        private void EndCurveRollDrag(object sender, MouseButtonEventArgs e)
        {
            if (activeUndoRecord == null) return;
            activeUndoRecord.CurvedData.Roll.After = Sections[SectionList.SelectedIndex].Curved.Roll.Clone();
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        /// <summary>
        /// The snapshot is built before Kind changes, then receives the new roll as its
        /// after-state.
        /// </summary>
        private void OnCurveRollTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            if (b_index < 0 || suppressUpdates) return;

            CurvedState p = BuildCurvedState(ref Sections, b_index);
            Sections[b_index].Curved.Roll.Kind = (ItemKind)CurveRollTypeCombo.SelectedIndex;
            p.Roll.After = Sections[b_index].Curved.Roll.Clone();
            RecordChange(new ElementDescriptor(b_index, p));
            RefreshSections(ref Sections, b_index, PixelScale);
        }
        #endregion

        #region Curve speed
        /// <summary>
        /// The speed box is disabled before the suppressUpdates check; only an unsuppressed lock
        /// records the prior state and sets Curved.IsReady.
        /// </summary>
        private void OnCurveSpeedLocked(object sender, RoutedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            CurveSpeedMini.IsEnabled = false;
            if (suppressUpdates) return;
            RecordChange(new ElementDescriptor(b_index, BuildCurvedState(ref Sections, b_index)));
            Sections[b_index].Curved.IsReady = true;
            RefreshSections(ref Sections, b_index, PixelScale);
        }

        /// <summary>
        /// Re-enables the speed box and copies its value into ScalePoint.Final before clearing
        /// IsReady, so the unlocked curve uses the value shown.
        /// </summary>
        private void OnCurveSpeedUnlocked(object sender, RoutedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            if (suppressUpdates || b_index < 0) return;

            RecordChange(new ElementDescriptor(b_index, BuildCurvedState(ref Sections, b_index)));
            CurveSpeedMini.IsEnabled = true;
            Sections[b_index].Curved.IsReady = false;
            Sections[b_index].Curved.ScalePoint.Final = CurveSpeedMini.Value;
            RefreshSections(ref Sections, b_index, PixelScale);
        }

        /// <summary>
        /// Each change records the prior state and stores the value as ScalePoint.Final, giving one
        /// undo entry per change.
        /// </summary>
        private void numCurveSpeed_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            int b_index = SectionList.SelectedIndex;
            if (suppressUpdates || b_index < 0) return;

            RecordChange(new ElementDescriptor(b_index, BuildCurvedState(ref Sections, b_index)));
            Sections[b_index].Curved.ScalePoint.Final = CurveSpeedMini.Value;
            RefreshSections(ref Sections, b_index, PixelScale);
        }
        #endregion
    }
}
