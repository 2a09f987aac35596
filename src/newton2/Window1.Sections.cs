/*
 * Fills the editor's tabs from the selected section and turns control edits back into section
 * changes with undo records. Sections is the shared list: each handler reads
 * SectionList.SelectedIndex, changes the matching Component, records an ElementDescriptor through
 * RecordChange and calls RefreshSections with that index. The suppressUpdates flag is raised while
 * code itself moves controls, so slider and combo handlers that check it skip their work.
 * recordEdits is lowered while a reset animation runs, so the animated slider values don't open a
 * new drag record. A slider drag opens activeUndoRecord on its first value change, and the
 * matching mouse-up handler completes and records it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using Microsoft.Win32;

namespace newton2
{
    // Main window.
    public sealed partial class Window1 : Window
    {
        // Shows a setting section: Single load.
        void ShowSingleSection(ref List<Component> sections, int index)
        {
            // The caller's suppressUpdates is saved and restored at the end rather than cleared,
            // so a caller that already raised it keeps it raised. While it is raised, the slider
            // and unit-combo handlers return early, so filling the controls neither writes back
            // into the section nor records undo steps.
            bool previous = suppressUpdates;
            suppressUpdates = true;

            // Tab indices 0 to 3 line up with the Priority values nodePressure, nodeForce, bar and
            // curveBar, as InsertSection and SectionKind_SelectionChanged also assume.
            if (MainTabs.SelectedIndex != 0)
                MainTabs.SelectedIndex = 0;

            // The numeric box is set with ValueNoEvent while the slider gets a plain Value; that
            // is harmless here because TimeSlider_ValueChanged returns while suppressUpdates is
            // set.
            TimeInput.ValueNoEvent = sections[index].SingleZone.Time;
            TimeSlider.Value = sections[index].SingleZone.Time;

            // Roll is kept in radians, and dividing by π/180 shows it in degrees, so 0.7854
            // becomes about 45. The slider then copies the box rather than recomputing the value.
            RollInputMini.ValueNoEvent = sections[index].SingleZone.Roll.Value / 0.017453292519943295;
            RollSlider.Value = RollInputMini.Value;
            // The combo index is the numeric value of the roll's ItemKind, so the combo's item
            // order has to match that enum.
            RollUnitCombo.SelectedIndex = (int)sections[index].SingleZone.Roll.Kind;

            // The two minus signs cancel, so this is Value / 9.80665: a stored 19.6133 shows as 2.
            NormalInputMini.ValueNoEvent = -sections[index].SingleZone.Normal.Value / -9.80665;
            NormalSlider.Value = NormalInputMini.Value;
            NormalUnitCombo.SelectedIndex = (int)sections[index].SingleZone.Normal.Kind;

            // The lateral load uses the same scaling as the normal load: a stored 4.9033 shows as
            // 0.5.
            LateralInputMini.ValueNoEvent = -sections[index].SingleZone.Lateral.Value / -9.80665;
            LateralSlider.Value = LateralInputMini.Value;
            LateralUnitCombo.SelectedIndex = (int)sections[index].SingleZone.Lateral.Kind;

            // The time unit combo reflects the zone's Mode by its numeric value.
            TimeUnitCombo.SelectedIndex = (int)sections[index].SingleZone.Mode;

            UpdateSummaryLabels(index);

            suppressUpdates = previous;
        }
        // Shows a setting section: Multi load.
        void ShowMultiSection(ref List<Component> sections, int index, int firstIndex, int secondIndex, int thirdIndex)
        {
            // Uses the same save-and-restore of suppressUpdates as the single-load view.
            bool previous = suppressUpdates;
            suppressUpdates = true;

            if (MainTabs.SelectedIndex != 1)
                MainTabs.SelectedIndex = 1;

            // FirstPointSlider.Tag holds which track the shared time box edits (0, 1 or 2), the
            // same value UpdateLockChecks compares. The time shown is the selected slice of that
            // track. Tag must already hold an int, or the cast throws.
            int track = (int)FirstPointSlider.Tag;
            switch (track)
            {
                case 0:
                    FirstPointNumeric.ValueNoEvent = sections[index].MultiZone.FirstTrack.Keyframes[firstIndex].Time;
                    break;
                case 1:
                    FirstPointNumeric.ValueNoEvent = sections[index].MultiZone.SecondTrack.Keyframes[secondIndex].Time;
                    break;
                case 2:
                    FirstPointNumeric.ValueNoEvent = sections[index].MultiZone.ThirdTrack.Keyframes[thirdIndex].Time;
                    break;
            }
            FirstPointSlider.Value = FirstPointNumeric.Value;
            // Unlike the time box, the three load rows always read their own track: roll from the
            // first track at firstIndex, lateral from the second at secondIndex and normal from
            // the third at thirdIndex. Each value is converted as in ShowSingleSection.
            MultiRollInput.ValueNoEvent = sections[index].MultiZone.FirstTrack.Keyframes[firstIndex].Key.Value / 0.017453292519943295;
            MultiRollSlider.Value = MultiRollInput.Value;
            MultiRollUnitCombo.SelectedIndex = (int)sections[index].MultiZone.FirstTrack.Keyframes[firstIndex].Key.Kind;

            MultiLateralInput.ValueNoEvent = -sections[index].MultiZone.SecondTrack.Keyframes[secondIndex].Key.Value / -9.80665;
            MultiLateralSlider.Value = MultiLateralInput.Value;
            MultiLateralUnitCombo.SelectedIndex = (int)sections[index].MultiZone.SecondTrack.Keyframes[secondIndex].Key.Kind;

            MultiNormalInput.ValueNoEvent = -sections[index].MultiZone.ThirdTrack.Keyframes[thirdIndex].Key.Value / -9.80665;
            MultiNormalSlider.Value = MultiNormalInput.Value;
            MultiNormalUnitCombo.SelectedIndex = (int)sections[index].MultiZone.ThirdTrack.Keyframes[thirdIndex].Key.Kind;

            // The curve type combo mirrors MultiZone.Mode by its numeric value.
            CurveTypeCombo.SelectedIndex = (int)sections[index].MultiZone.Mode;

            UpdateDetailLabels(index, firstIndex, secondIndex, thirdIndex);

            suppressUpdates = previous;
        }
        // Shows a setting section: Straight.
        void ShowStraightSection(ref List<Component> sections, int index)
        {
            bool previous = suppressUpdates;
            suppressUpdates = true;

            if (MainTabs.SelectedIndex != 2)
                MainTabs.SelectedIndex = 2;

            // Straight sections show Reach and the Final value of Scale directly; only the roll is
            // converted from radians to degrees.
            StraightLengthSlider.Value = sections[index].Straight.Reach;
            StraightRollSlider.Value = sections[index].Straight.Roll.Value / 0.017453292519943295;
            StraightTypeCombo.SelectedIndex = (int)sections[index].Straight.Roll.Kind;
            StraightLeftInput.ValueNoEvent = sections[index].Straight.Scale.Final;

            // IsReady picks the radio button and locks the left input. When it is set,
            // StraightRadioA is checked and the input is disabled; otherwise StraightRadioB is
            // checked and the input can be edited.
            if (sections[index].Straight.IsReady)
            {
                StraightRadioA.IsChecked = true;
                StraightLeftInput.IsEnabled = false;
            }
            else
            {
                StraightRadioB.IsChecked = true;
                StraightLeftInput.IsEnabled = true;
            }

            UpdateNormalLabels(index);

            suppressUpdates = previous;
        }
        // Shows a setting section: Curved.
        void ShowCurvedSection(ref List<Component> sections, int index)
        {
            bool previous = suppressUpdates;
            suppressUpdates = true;

            if (MainTabs.SelectedIndex != 3)
                MainTabs.SelectedIndex = 3;

            // The Curved methods give angles in radians, and they are shown in degrees. The
            // lead-out angle and the direction (Stiffness) are shown with their sign flipped, so a
            // stored -0.5236 appears as 30.
            CurveAngleSlider.Value = sections[index].Curved.TotalAngle() / 0.017453292519943295;
            CurveLeadInSlider.Value = sections[index].Curved.StartAngle() / 0.017453292519943295;
            CurveLeadOutSlider.Value = -sections[index].Curved.EndAngle() / 0.017453292519943295;
            CurveLeadInTypeCombo.SelectedIndex = (int)sections[index].Curved.SecondaryMaterial.Kind;
            CurveLeadOutTypeCombo.SelectedIndex = (int)sections[index].Curved.TertiaryMaterial.Kind;
            // The radius slider takes Resolution() as it is, with no unit conversion.
            CurveRadiusSlider.Value = sections[index].Curved.Resolution();
            CurveDirectionSlider.Value = -sections[index].Curved.Stiffness / 0.017453292519943295;
            CurveRollSlider.Value = sections[index].Curved.Roll.Value / 0.017453292519943295;
            CurveRollTypeCombo.SelectedIndex = (int)sections[index].Curved.Roll.Kind;
            CurveSpeedMini.ValueNoEvent = sections[index].Curved.ScalePoint.Final;

            // Follows the same IsReady rule as the straight view: radio A is checked and the speed
            // box disabled when it is set; otherwise radio B is checked and the box can be edited.
            if (sections[index].Curved.IsReady)
            {
                CurvedRadioA.IsChecked = true;
                CurveSpeedMini.IsEnabled = false;
            }
            else
            {
                CurvedRadioB.IsChecked = true;
                CurveSpeedMini.IsEnabled = true;
            }

            UpdateLateralLabels(index);

            suppressUpdates = previous;
        }

        // Shifts the selected slices of the flagged tracks so that the tracks end together.
        void AlignSelectedTimes(bool first, bool second, bool third)
        {
            // With no track flagged there is nothing to align.
            if (!first && !second && !third)
                return;

            // Each track's selected slice is the one whose time gets stretched or shrunk, so the
            // three list selections must be valid indices into their tracks.
            int container = SectionList.SelectedIndex;
            int lnew = FirstPointList.SelectedIndex;
            int dnew = MomentList.SelectedIndex;
            int cnew = LoadList.SelectedIndex;

            // All three totals are read before any slice changes. Each flagged track is therefore
            // measured against the other tracks' original lengths, even when an earlier block has
            // already moved one of them.
            double x1 = Sections[container].MultiZone.FirstTrack.TotalTime();
            double x2 = Sections[container].MultiZone.SecondTrack.TotalTime();
            double x3 = Sections[container].MultiZone.ThirdTrack.TotalTime();

            // With only the first track flagged, it aims at the shorter of the other two. Totals
            // 5, 8 and 6 give Math.Min(8, 6) - 5 = 1, so a selected slice of 2 becomes 3 and the
            // first track now ends at 6 together with the third. With the second also flagged it
            // aims at the third; with the third flagged it aims at the second.
            if (first)
            {
                double time;
                if (second)
                    time = x3 - x1;
                else if (third)
                    time = x2 - x1;
                else
                    time = Math.Min(x2, x3) - x1;

                // The difference is applied to the selected slice. When that would make the slice
                // negative, the slice is clamped to 0 and the track ends later than its target.
                time += Sections[container].MultiZone.FirstTrack.Keyframes[lnew].Time;
                if (time < 0) time = 0;

                Sections[container].MultiZone.FirstTrack.Keyframes[lnew].Time = time;
                // StepCount follows the new time at PixelScale steps per unit, rounded: a time of
                // 1.25 at a scale of 1000 gives 1250.
                Sections[container].MultiZone.FirstTrack.Keyframes[lnew].StepCount = (int)Math.Round(time * PixelScale);
                // The list is refreshed because the slice was changed in place, not replaced.
                FirstPointList.Items.Refresh();
            }
            // The second track follows the same pattern. It aims at the third when the first is
            // flagged, at the first when the third is, and at the shorter of those two otherwise.
            if (second)
            {
                double time;
                if (first)
                    time = x3 - x2;
                else if (third)
                    time = x1 - x2;
                else
                    time = Math.Min(x1, x3) - x2;

                time += Sections[container].MultiZone.SecondTrack.Keyframes[dnew].Time;
                if (time < 0) time = 0;

                Sections[container].MultiZone.SecondTrack.Keyframes[dnew].Time = time;
                Sections[container].MultiZone.SecondTrack.Keyframes[dnew].StepCount = (int)Math.Round(time * PixelScale);
                MomentList.Items.Refresh();
            }
            // The third track aims at the second when the first is flagged, at the first when the
            // second is, and at the shorter of those two otherwise.
            if (third)
            {
                double time;
                if (first)
                    time = x2 - x3;
                else if (second)
                    time = x1 - x3;
                else
                    time = Math.Min(x2, x1) - x3;

                time += Sections[container].MultiZone.ThirdTrack.Keyframes[cnew].Time;
                if (time < 0) time = 0;

                Sections[container].MultiZone.ThirdTrack.Keyframes[cnew].Time = time;
                Sections[container].MultiZone.ThirdTrack.Keyframes[cnew].StepCount = (int)Math.Round(time * PixelScale);
                LoadList.Items.Refresh();
            }
        }

        // Shows the tracks of a multi-load section.
        void ShowMultiTracks(int index, ref List<Component> sections)
        {
            bool previous = suppressUpdates;

            // The three zone flags become the three lock checks in order: IsReady for the first
            // track, IsDirty for the second and IsLoaded for the third.
            bool firstLocked = sections[index].MultiZone.IsReady;
            bool secondLocked = sections[index].MultiZone.IsDirty;
            bool thirdLocked = sections[index].MultiZone.IsLoaded;

            // suppressUpdates stays raised while the lists are rebound and reselected and the lock
            // checks are set. Handlers that check the flag skip during this time.
            suppressUpdates = true;
            FirstPointList.ItemsSource = sections[index].MultiZone.FirstTrack.Keyframes;
            MomentList.ItemsSource = sections[index].MultiZone.SecondTrack.Keyframes;
            LoadList.ItemsSource = sections[index].MultiZone.ThirdTrack.Keyframes;

            // Each list starts on its first slice. ShowMultiSection then reads that slice through
            // the indices 0, 0, 0 passed by SectionList_SelectionChanged and
            // SectionKind_SelectionChanged.
            FirstPointList.SelectedIndex = 0;
            MomentList.SelectedIndex = 0;
            LoadList.SelectedIndex = 0;

            // A track with a single slice has its remove button disabled first; the button is enabled
            // again further down only when the track is unlocked and has more than one slice.
            if (FirstPointList.Items.Count == 1 && RemoveForceButton.IsEnabled)
                RemoveForceButton.IsEnabled = false;
            if (MomentList.Items.Count == 1 && RemoveMomentButton.IsEnabled)
                RemoveMomentButton.IsEnabled = false;
            if (LoadList.Items.Count == 1 && RemoveLoadButton.IsEnabled)
                RemoveLoadButton.IsEnabled = false;

            FirstPointList.Items.Refresh();
            MomentList.Items.Refresh();
            LoadList.Items.Refresh();

            FirstLockCheck.IsChecked = firstLocked;
            MomentAutoCheck.IsChecked = secondLocked;
            LoadAutoCheck.IsChecked = thirdLocked;

            // A remove button is enabled again only when its track is unlocked and holds more than
            // one slice.
            if (!firstLocked && FirstPointList.Items.Count > 1 && !RemoveForceButton.IsEnabled)
                RemoveForceButton.IsEnabled = true;
            if (!secondLocked && MomentList.Items.Count > 1 && !RemoveMomentButton.IsEnabled)
                RemoveMomentButton.IsEnabled = true;
            if (!thirdLocked && LoadList.Items.Count > 1 && !RemoveLoadButton.IsEnabled)
                RemoveLoadButton.IsEnabled = true;

            // The flag is restored before UpdateLockChecks because that method returns at once
            // while suppressUpdates is set. If the caller had the flag raised, the lock checks
            // keep their enabled states.
            suppressUpdates = previous;

            UpdateLockChecks(firstLocked, secondLocked, thirdLocked);
        }
        // Disables one check and enables others.
        void UpdateLockChecks(bool first, bool second, bool third)
        {
            if (suppressUpdates)
                return;

            // The current track index comes from FirstPointSlider.Tag, as in ShowMultiSection.
            int track = (int)FirstPointSlider.Tag;

            // When two tracks are locked, the check of the remaining one is disabled and the
            // editor switches to that track through its color selector, called with null
            // arguments. The pairs are tested second+third, then first+third, then first+second,
            // so with all three locked this first branch wins and the first track's check is
            // disabled.
            if (second)
            {
                if (third)
                {
                    FirstLockCheck.IsEnabled = false;
                    MomentAutoCheck.IsEnabled = true;
                    LoadAutoCheck.IsEnabled = true;

                    if (track != 0)
                        SelectFirstTrackColor(null, null);

                    return;
                }
            }
            // With the first and third tracks locked, the second track's check is disabled and the
            // editor moves to track 1 unless it is already there.
            if (first)
            {
                if (third)
                {
                    MomentAutoCheck.IsEnabled = false;
                    FirstLockCheck.IsEnabled = true;
                    LoadAutoCheck.IsEnabled = true;

                    if (track != 1)
                        SelectSecondTrackColor(null, null);

                    return;
                }
            }
            // With the first and second tracks locked, the third track's check is disabled and
            // track 2 is selected unless it already is.
            if (first)
            {
                if (second)
                {
                    LoadAutoCheck.IsEnabled = false;
                    FirstLockCheck.IsEnabled = true;
                    MomentAutoCheck.IsEnabled = true;

                    if (track != 2)
                        SelectThirdTrackColor(null, null);

                    return;
                }
            }

            // With fewer than two tracks locked, every check is enabled again.
            if (!FirstLockCheck.IsEnabled)
                FirstLockCheck.IsEnabled = true;

            if (!MomentAutoCheck.IsEnabled)
                MomentAutoCheck.IsEnabled = true;

            if (!LoadAutoCheck.IsEnabled)
                LoadAutoCheck.IsEnabled = true;
        }


        // Animates a slider to a value.
        void AnimateSliderTo(Slider s, double end)
        {
            if (s == null)
                return;

            // Recording is switched off until the animation's Completed event calls
            // EnableRecording. The slider's ValueChanged handlers still run for each animated
            // value, but they don't open an activeUndoRecord while recordEdits is false.
            recordEdits = false;

            // The animation runs 250 ms from the current value and, with FillBehavior.Stop,
            // releases the property when it ends. Setting Value to end right after starting it
            // makes end the value that remains. SnapshotAndReplace starts from whatever a running
            // animation currently shows and replaces that animation.
            DoubleAnimation g1 = new DoubleAnimation(s.Value, end, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
            g1.Completed += EnableRecording;
            s.BeginAnimation(Slider.ValueProperty, g1, HandoffBehavior.SnapshotAndReplace);
            s.Value = end;
        }

        // Processes the window messages.
        IntPtr WindowHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Desktop composition changed: reapplies the glass frame.
            if (msg == 0x31e)
            {
                GlassHelper.ApplyGlassEffect(this, ref ViewBorder);
                // Handled is set so the message counts as processed; the return value is zero
                // either way.
                handled = true;
            }

            return IntPtr.Zero;
        }

        // Inserts a new section.
        void InsertSection(int index)
        {
            Component section = null;

            // The new section takes the kind of the open tab, and an unknown tab index falls back
            // to a single-load section. Each section is built with the arguments 1 and the current
            // PixelScale.
            switch (MainTabs.SelectedIndex)
            {
                case 0:
                    section = new Component(Priority.nodePressure, 1, PixelScale);
                    break;
                case 1:
                    section = new Component(Priority.nodeForce, 1, PixelScale);
                    break;
                case 2:
                    section = new Component(Priority.bar, 1, PixelScale);
                    break;
                case 3:
                    section = new Component(Priority.curveBar, 1, PixelScale);
                    break;
                default:
                    section = new Component(Priority.nodePressure, 1, PixelScale);
                    break;
            }

            // Labels are 1-based, so inserting at index 2 gives "Section 3".
            section.Label = "Section " + (index + 1).ToString();

            // Single- and multi-load sections copy Mode from the last section in the list;
            // straight and curved ones keep their default.
            if (Sections.Count > 0)
                if (section.Kind != Priority.bar && section.Kind != Priority.curveBar)
                    section.Mode(Sections[Sections.Count - 1].Mode());

            Sections.Insert(index, section);

            // The sections after the insert point shift by one, so their labels are rewritten to
            // match their new positions.
            for (int intt = index + 1; intt < Sections.Count; intt++)
                Sections[intt].Label = "Section " + (intt + 1).ToString();

            SectionList.Items.Refresh();
            // One 3D visual is added per section, which keeps the preview's child count in step
            // with the list; RestartClick likewise removes and adds visuals by count.
            Preview.Viewport.Children.Add(new ModelVisual3D());

            // The previous selection is kept so that forceModel.Update is given both the old and
            // the new index.
            int oldi = SectionList.SelectedIndex;
            int newi = index;
            SectionList.SelectedIndex = newi;

            // SyncSectionInputs is called only when the new section becomes the first.
            // initialValues_ValueChanged makes the same call before refreshing from index 0.
            if (index == 0)
                SyncSectionInputs();

            RefreshSections(ref Sections, newi, PixelScale);
            forceModel.Update(ref Sections, oldi, newi, shadowsEnabled, finTypeZeroActive, finTypeOneActive, finTypeTwoActive);
            RecordChange(new ElementDescriptor(index, -1, section.Clone()));

            // Removing is allowed again after any insert; RestartClick disables it when it leaves
            // a single section.
            RemoveSectionButton.IsEnabled = true;
        }
        // Inserts a new slice in the first track.
        void InsertFirstSlice(int container, int index)
        {
            // The new slice uses the same arguments as a new section (1 and PixelScale) and goes
            // in at the given index, so later slices move down one place.
            Sections[container].MultiZone.FirstTrack.Keyframes.Insert(index, new TimeSlice(1, PixelScale));

            if (!RemoveForceButton.IsEnabled)
                RemoveForceButton.IsEnabled = true;

            FirstPointList.Items.Refresh();
            FirstPointList.SelectedIndex = index;

            RefreshSections(ref Sections, container, PixelScale);
            RecordChange(new ElementDescriptor(EditKind.First, container, index, Sections[container].MultiZone.FirstTrack.Keyframes[index].Clone()));

            // When any lock check is checked, the multi-load time handler runs with null arguments
            // after the slice has been inserted and recorded.
            if (FirstLockCheck.IsChecked == true || MomentAutoCheck.IsChecked == true || LoadAutoCheck.IsChecked == true)
                numMultiTime_ValueChanged(null, null);
        }
        // Inserts a new slice in the second track.
        void InsertSecondSlice(int container, int index)
        {
            // Uses the same steps as InsertFirstSlice, applied to the second track, MomentList and
            // RemoveMomentButton.
            Sections[container].MultiZone.SecondTrack.Keyframes.Insert(index, new TimeSlice(1, PixelScale));

            if (!RemoveMomentButton.IsEnabled)
                RemoveMomentButton.IsEnabled = true;

            MomentList.Items.Refresh();
            MomentList.SelectedIndex = index;

            RefreshSections(ref Sections, container, PixelScale);
            RecordChange(new ElementDescriptor(EditKind.Second, container, index, Sections[container].MultiZone.SecondTrack.Keyframes[index].Clone()));

            if (FirstLockCheck.IsChecked == true || MomentAutoCheck.IsChecked == true || LoadAutoCheck.IsChecked == true)
                numMultiTime_ValueChanged(null, null);
        }
        // Inserts a new slice in the third track.
        void InsertThirdSlice(int container, int index)
        {
            // Uses the same steps as InsertFirstSlice, applied to the third track, LoadList and
            // RemoveLoadButton.
            Sections[container].MultiZone.ThirdTrack.Keyframes.Insert(index, new TimeSlice(1, PixelScale));

            if (!RemoveLoadButton.IsEnabled)
                RemoveLoadButton.IsEnabled = true;

            LoadList.Items.Refresh();
            LoadList.SelectedIndex = index;

            RefreshSections(ref Sections, container, PixelScale);
            RecordChange(new ElementDescriptor(EditKind.Third, container, index, Sections[container].MultiZone.ThirdTrack.Keyframes[index].Clone()));

            if (FirstLockCheck.IsChecked == true || MomentAutoCheck.IsChecked == true || LoadAutoCheck.IsChecked == true)
                numMultiTime_ValueChanged(null, null);
        }

        // Process main window load.
        void MainWindowLoad(object sender, RoutedEventArgs e)
        {
            // Setting the owner ties each child window to the main window, so it stays above the
            // main window and closes with it.
            optionsForm.Owner = this;
            savePanel.Owner = this;
            conversionPanel.Owner = this;

            // Hooks...
            IntPtr handle = GlassHelper.ApplyGlassEffect(this, ref ViewBorder);
            // The hook is attached only when the glass helper returns a window handle; WindowHook
            // then reapplies the glass when desktop composition changes.
            if (handle != IntPtr.Zero)
                HwndSource.FromHwnd(handle).AddHook(WindowHook);
        }

        // Resets the editor to a new document.
        void RestartClick(object sender, RoutedEventArgs e)
        {
            // Without unsaved changes, the restart goes ahead without asking.
            bool cancel = false;

            // If changes were done...
            if (hasUnsavedChanges)
            {
                MessageBox box = new MessageBox(this);
                // cancel is the negation of the dialog result, so a true result lets the restart
                // continue.
                cancel = !box.ShowMessageWithButtons("If you restart now, any unsaved changes will be lost. " +
                    "Do you still wish to restart?", "Unsaved Changes", "Restart", "Cancel");
            }

            // Cancel restart...
            if (cancel)
                return;

            // Updates are suppressed while every input is reset, so handlers that check the flag
            // don't apply each default to sections that are about to be discarded.
            suppressUpdates = true;

            undoStack.Clear();
            redoStack.Clear();

            UndoButton.IsEnabled = false;
            RedoButton.IsEnabled = false;

            SingleTimeInput.ValueNoEvent = 0;
            MultiTimeInput.ValueNoEvent = 20;
            MultiLoadInput.ValueNoEvent = 0;

            RollInput.ValueNoEvent = 0;
            PitchInput.ValueNoEvent = 0;
            GravityInput.ValueNoEvent = 1;
            NormalInput.ValueNoEvent = 0;
            LateralInput.ValueNoEvent = 20;

            DampingInput.ValueNoEvent = 1.3;
            GravityScaleInput.ValueNoEvent = 0.0295;
            // Weight is derived from the gravity scale: 0.0295 * -9.80665 gives about -0.2893.
            physics.Weight = GravityScaleInput.Value * -9.80665;
            forceModel.SetDamping(DampingInput.Value);

            UnitsComboBox.SelectedIndex = 1;
            // PixelScale gets 1000, the same value the new first section is built with below.
            PixelScale = 1000;
            // Extra preview visuals are removed using the old section count before the list is
            // cleared. Placeholders are then added for the new count of one.
            Preview.RemoveExtraVisuals(Sections.Count);

            // The list is unbound while Sections is cleared and refilled, then bound again to the
            // same list object.
            SectionList.ItemsSource = null;
            Sections.Clear();
            Sections.Add(new Component(Priority.nodePressure, 1, 1000));
            Sections[0].Label = "Section 1";
            SectionList.ItemsSource = Sections;
            Preview.AddPlaceholderVisuals(Sections.Count);

            // Updates are allowed again before the first section is synced, refreshed and
            // selected, so those steps run normally.
            suppressUpdates = false;

            SyncSectionInputs();
            RefreshSections(ref Sections, 0, PixelScale);
            // Selecting index 0 raises SectionList_SelectionChanged, which shows the single-load
            // tab for the new section and updates forceModel.
            SectionList.SelectedIndex = 0;

            // Only one section remains, so removing is disabled.
            RemoveSectionButton.IsEnabled = false;
        }

        // Starts mouse drag to move the window if needed.
        void MoveWindow(object sender, MouseButtonEventArgs e)
        {
            // Any press here first closes the render options expander.
            if (RenderOptionsExpander.IsExpanded)
                RenderOptionsExpander.IsExpanded = false;

            // The window is dragged only while the 3D viewport is disabled. Otherwise the event is
            // left unhandled so the viewport can take the mouse.
            if (!Preview.Viewport.IsEnabled)
                DragMove();
            else
                e.Handled = false;
        }

        // Adds a new section to the end.
        void AddSection_Click(object sender, RoutedEventArgs e)
        {
            // The current count serves as the insert index, so a list of 3 gets "Section 4" at the
            // end.
            InsertSection(Sections.Count);
        }
        // Deletes a section.
        void DeleteSection_Click(object sender, RoutedEventArgs e)
        {
            int container = SectionList.SelectedIndex;
            // The record holds the index and a clone of the section, and it is made before
            // RemoveSectionAt runs.
            RecordChange(new ElementDescriptor(EditKind.SectionRemoved, container, -1, Sections[container].Clone()));
            RemoveSectionAt(container);
        }

        // Selected section changed.
        void SectionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = SectionList.SelectedIndex;
            // SelectedIndex is -1 while the list is unbound or empty, as during RestartClick, and
            // nothing is shown then.
            if (index < 0 || SectionList.Items.Count == 0)
                return;

            switch(Sections[index].Kind)
            {
                case Priority.nodePressure:
                    ShowSingleSection(ref Sections, index);
                    break;

                case Priority.nodeForce:
                    // Multi-load needs the track lists bound and their first slices selected
                    // before ShowMultiSection reads slice 0 of each track.
                    ShowMultiTracks(index, ref Sections);
                    ShowMultiSection(ref Sections, index, 0, 0, 0);
                    break;

                case Priority.bar:
                    ShowStraightSection(ref Sections, index);
                    break;

                case Priority.curveBar:
                    ShowCurvedSection(ref Sections, index);
                    break;
            }

            // SectionList.Tag holds the index that was selected before this change.
            // forceModel.Update gets the old and new index, and then Tag moves on to the new one.
            // Tag must already hold an int for the first selection.
            forceModel.Update(ref Sections, (int)SectionList.Tag, SectionList.SelectedIndex, shadowsEnabled, finTypeZeroActive, finTypeOneActive, finTypeTwoActive);
            SectionList.Tag = SectionList.SelectedIndex;
        }

        // Animation finished: edits are recorded again.
        void EnableRecording(object sender, EventArgs e)
        {
            recordEdits = true;
        }

        // Something values changed.
        void initialValues_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Initial values can change before the section list exists or after it has been
            // emptied; nothing is applied in either case.
            if (Sections == null || Sections.Count == 0)
                return;

            // The refresh starts at section 0 whatever section is selected.
            SyncSectionInputs();
            RefreshSections(ref Sections, 0, PixelScale);
        }
        // Units changed.
        void initialUnits_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suppressUpdates)
                return;

            // A unit change reuses the value handler with a dummy argument, but only when updates
            // are not suppressed; the value handler itself has no suppressUpdates check.
            initialValues_ValueChanged(null, new ValueChangedEventArgs(0));
        }

        // Opens a file.
        void LoadClick(object sender, RoutedEventArgs e)
        {
            ElementGroup group = null;
            // openDialog is a Windows Forms dialog, so its result is compared with the Forms
            // DialogResult, and any result other than Cancel goes on.
            if (openDialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
            {
                group = trackExporter.LoadTrackFile(openDialog.FileName);
                // A null group from LoadTrackFile leaves the current document and the stored file
                // name untouched.
                if (group == null)
                    return;

                FileInfo file = new FileInfo(openDialog.FileName);
                // Only the file name without its folder is kept, and SaveClick offers it as the
                // default name.
                openedFilePath = file.Name;

                RestoreSnapshot(group);
            }
        }

        // Saves a file.
        void SaveClick(object sender, RoutedEventArgs e)
        {
            saveDialog.Filter = "newton files|*.newt2";
            saveDialog.DefaultExt = "newt2";
            saveDialog.FileName = openedFilePath;

            // Saves data.
            if (saveDialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
            {
                // The save call receives the sections plus the start values from the initial
                // inputs and the units combo. Its return value becomes the name offered the next
                // time.
                openedFilePath = trackExporter.SaveTrackFile(saveDialog.FileName, ref Sections, RollInput.Value, PitchInput.Value,
                    GravityInput.Value, NormalInput.Value, DampingInput.Value, GravityScaleInput.Value, UnitsComboBox.SelectedIndex);
            }
        }

        // Collapses the expanders when clicking outside the parameters group.
        void CollapseExpanders_Click(object sender, RoutedEventArgs e)
        {
            if (!ParametersGroup.IsMouseOver)
            {
                // Only one over the DDL's can be open.
                ParametersExpander.IsExpanded = false;
                MultiExpander.IsExpanded = false;
            }
        }
        // Closes the details expander.
        void CollapseDetailsExpander(object sender, RoutedEventArgs e)
        {
            if (ParametersExpander.IsExpanded)
                ParametersExpander.IsExpanded = false;
        }
        // Closes the multi expander.
        void CollapseMultiExpander(object sender, RoutedEventArgs e)
        {
            if (MultiExpander.IsExpanded)
                MultiExpander.IsExpanded = false;
        }

        // Section type changed.
        void SectionKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = SectionList.SelectedIndex;
            if (index < 0)
                return;

            // Kind and tab index are compared as ints, which relies on the Priority order matching
            // the tab order 0 to 3.
            int oldType = (int)Sections[index].Kind;
            int ndType = MainTabs.SelectedIndex;
            
            // No modification...
            if (oldType == ndType)
                return;

            // While updates are suppressed the kind still changes, but no undo record is made. The
            // record holds the old and new kinds as ints.
            if (!suppressUpdates)
                RecordChange(new ElementDescriptor(EditKind.SectionKind, oldType, ndType));

            // Each case sets the new kind and refills the tab from the section's stored data for
            // that kind. The multi case binds the tracks first, as SectionList_SelectionChanged
            // does. A tab index above 3 changes no kind, but the section is still refreshed.
            switch(ndType)
            {
                case 0:
                    Sections[index].Kind = Priority.nodePressure;
                    ShowSingleSection(ref Sections, index);
                    break;
                case 1:
                    Sections[index].Kind = Priority.nodeForce;
                    ShowMultiTracks(index, ref Sections);
                    ShowMultiSection(ref Sections, index, 0, 0, 0);
                    break;
                case 2:
                    Sections[index].Kind = Priority.bar;
                    ShowStraightSection(ref Sections, index);
                    break;
                case 3:
                    Sections[index].Kind = Priority.curveBar;
                    ShowCurvedSection(ref Sections, index);
                    break;
            }

            RefreshSections(ref Sections, index, PixelScale);
        }

        // Sets value to 1.
        void TimeReset_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // When the value is already 1 there is nothing to record or animate.
            if (TimeSlider.Value == 1)
                return;

            // Recording stays off until the animation completes, so TimeSlider_ValueChanged
            // updates the section on each frame without opening a drag record. The single change
            // from the current time to 1 is recorded just below.
            recordEdits = false;

            int index = SectionList.SelectedIndex;
            RecordChange(new ElementDescriptor(index, -1, Sections[index].SingleZone.Time, 1, (ItemKind)TimeUnitCombo.SelectedIndex));

            DoubleAnimation g1 = new DoubleAnimation(TimeSlider.Value, 1, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
            g1.Completed += EnableRecording;
            TimeSlider.BeginAnimation(Slider.ValueProperty, g1);
            // Value is set to 1 right after the animation starts, so 1 remains when the
            // FillBehavior.Stop animation releases the property after 250 ms.
            TimeSlider.Value = 1;
        }
        // Single load value changed.
        void numSingleTime_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            int index = SectionList.SelectedIndex;
            // The slider is moved under suppressUpdates so TimeSlider_ValueChanged doesn't round
            // and write the value back or open a drag record. The flag is cleared afterwards
            // rather than restored to its earlier state.
            suppressUpdates = true;
            TimeSlider.Value = TimeInput.Value;
            suppressUpdates = false;

            // The record holds the old time, the new time and the current unit. It is made before
            // the section changes, while the old time is still there to read.
            RecordChange(new ElementDescriptor(index, -1, Sections[index].SingleZone.Time, TimeInput.Value, (ItemKind)TimeUnitCombo.SelectedIndex));

            Sections[index].SingleZone.Time = TimeInput.Value;
            RefreshSections(ref Sections, index, PixelScale);
        }
        // Single Load slider value changed.
        void TimeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (suppressUpdates || TimeInput == null)
                return;

            int index = SectionList.SelectedIndex;
            // The first change of a drag opens a record with the time from before the drag and NaN
            // as the after value, which TimeSlider_MouseUp fills in. Later changes in the same
            // drag find the record already open. While a reset animation runs, recordEdits is
            // false and no record is opened.
            if (activeUndoRecord == null && recordEdits)
                activeUndoRecord = new ElementDescriptor(index, -1, Sections[index].SingleZone.Time, Double.NaN, (ItemKind)TimeUnitCombo.SelectedIndex);

            // Slider values are rounded to two decimals before use, so 1.23456 becomes 1.23.
            double value = Math.Round(TimeSlider.Value, 2);

            TimeInput.ValueNoEvent = value;
            Sections[index].SingleZone.Time = value;

            RefreshSections(ref Sections, index, PixelScale);
        }

        // Single Load mouse up.
        void TimeSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // No record is open when the slider was moved only by code or by an animation.
            if (activeUndoRecord == null)
                return;

            // The after value comes from the input box, which holds the last rounded slider value.
            activeUndoRecord.PrimaryPair.After.Value = TimeInput.Value;
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        // Units selection changed.
        void TimeUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Combo events can fire before Sections exists or while updates are suppressed; both
            // cases are ignored.
            if (Sections == null)
                return;
            if (suppressUpdates)
                return;

            int index = SectionList.SelectedIndex;
            // The record holds the time, the old Mode and the new combo index, both cast to
            // ItemKind.
            RecordChange(new ElementDescriptor(EditKind.Element, index, -1, Sections[index].SingleZone.Time,
                (ItemKind)Sections[index].SingleZone.Mode, (ItemKind)TimeUnitCombo.SelectedIndex));
            // Mode changes through the section's Mode method rather than by setting
            // SingleZone.Mode directly.
            Sections[index].Mode((Toggle)TimeUnitCombo.SelectedIndex);
            RefreshSections(ref Sections, index, PixelScale);
        }
        // Single Roll value cahnged.
        void numSingleRoll_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            int index = SectionList.SelectedIndex;
            // The box is in degrees and the section stores radians, so 90 becomes 1.5708.
            double value = RollInputMini.Value *  0.017453292519943295;

            // The state is built before the section changes, so its Before half holds the old
            // roll; only After.Value is replaced.
            SingleZoneState state = BuildSingleZoneState(ref Sections, index);
            state.Roll.After.Value = value;
            // The slider moves under suppressUpdates so RollSlider_ValueChanged doesn't write the
            // value again or start a drag record.
            suppressUpdates = true;
            RollSlider.Value = RollInputMini.Value;
            suppressUpdates = false;

            RecordChange(new ElementDescriptor(index, state));
            
            Sections[index].SingleZone.Roll.Value = value;
            RefreshSections(ref Sections, index, PixelScale);
        }
        // Single roll slider value changed.
        void RollSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (suppressUpdates)
                return;

            int index = SectionList.SelectedIndex;
            // Follows the same drag-record pattern as the time slider, but the record holds a
            // whole SingleZoneState built before the first change; RollSlider_MouseUp fills in its
            // roll after value.
            if (activeUndoRecord == null && recordEdits)
                activeUndoRecord = new ElementDescriptor(index, BuildSingleZoneState(ref Sections, index));

            RollInputMini.ValueNoEvent = RollSlider.Value;
            // The slider and box are in degrees, so the value is turned back into radians for the
            // section.
            Sections[index].SingleZone.Roll.Value = RollInputMini.Value * 0.017453292519943295;
            RefreshSections(ref Sections, index, PixelScale);
        }

        // Single roll mouse up.
        void RollSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (activeUndoRecord == null)
                return;

            // The after value is recomputed in radians from the box so it matches what was written
            // into the section.
            activeUndoRecord.SingleZoneData.Roll.After.Value = RollInputMini.Value * 0.017453292519943295;
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        // Single Roll mouse down.
        void RollReset_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A plain click animates the roll back to 0, while a Shift-click animates it to the
            // negation of ThirdPoint().Initial.
            if (Keyboard.Modifiers != ModifierKeys.Shift)
            {
                // Equilibrium roll.
                if (RollSlider.Value != 0)
                {
                    // Recording is paused for the animation, and the reset itself is recorded
                    // once, with 0 radians as the after value.
                    recordEdits = false;

                    int index = SectionList.SelectedIndex;
                    SingleZoneState state = BuildSingleZoneState(ref Sections, index);
                    state.Roll.After.Value = 0;
                    RecordChange(new ElementDescriptor(index, state));

                    DoubleAnimation g1 = new DoubleAnimation(RollSlider.Value, 0, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
                    g1.Completed += EnableRecording;
                    RollSlider.BeginAnimation(Slider.ValueProperty, g1, HandoffBehavior.SnapshotAndReplace);
                    RollSlider.Value = 0;
                }
            }
            else
            {
                // Unbalance roll.
                recordEdits = false;

                int index = SectionList.SelectedIndex;
                // ThirdPoint().Initial is in radians, and the target is its negation in degrees,
                // so 0.5236 gives -30. The record stores the same target in radians.
                double to = -(Sections[index].ThirdPoint().Initial / 0.017453292519943295);

                SingleZoneState state = BuildSingleZoneState(ref Sections, index);
                state.Roll.After.Value = -Sections[index].ThirdPoint().Initial;
                RecordChange(new ElementDescriptor(index, state));

                DoubleAnimation g1 = new DoubleAnimation(RollSlider.Value, to, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
                g1.Completed += EnableRecording;
                RollSlider.BeginAnimation(Slider.ValueProperty, g1, HandoffBehavior.SnapshotAndReplace);
                RollSlider.Value = to;
            }
        }

        // Single roll direction changed.
        void RollUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suppressUpdates || Sections == null)
                return;

            int index = SectionList.SelectedIndex;
            // The record carries the roll value together with the old and new ItemKind; the value
            // itself doesn't change.
            RecordChange(new ElementDescriptor(EditKind.First, index, -1, Sections[index].SingleZone.Roll.Value,
                Sections[index].SingleZone.Roll.Kind, (ItemKind)RollUnitCombo.SelectedIndex));

            Sections[index].SingleZone.Roll.Kind = (ItemKind)RollUnitCombo.SelectedIndex;
            RefreshSections(ref Sections, index, PixelScale);
        }
        // Single roll figure button clicked.
        void RollCurve_Click(object sender, MouseButtonEventArgs e)
        {
            // The curve's Shift, Skew and Scale are read before the dialog opens, so it starts
            // from the current settings.
            int oindex = SectionList.SelectedIndex;
            double center = Sections[oindex].SingleZone.Roll.Shift;
            double tension = Sections[oindex].SingleZone.Roll.Skew;
            double span = Sections[oindex].SingleZone.Roll.Scale;

            SingleZoneState state = BuildSingleZoneState(ref Sections, oindex);
            // The combo is switched to index 8 under suppressUpdates, so RollUnit_SelectionChanged
            // doesn't record or apply the change itself.
            suppressUpdates = true;
            if (RollUnitCombo.SelectedIndex != 8)
                RollUnitCombo.SelectedIndex = 8;
            suppressUpdates = false;

            // The dialog gets the style from the state's Before half, the slot CurveKind.First,
            // and the section index with -1 as the second index. After it returns, the section's
            // roll is cloned into the After half and the whole state is recorded as one step.
            timewarpTransition.ShowTransition(state.Roll.Before.Style, CurveKind.First, center, tension, span, oindex, -1);
            state.Roll.After = Sections[oindex].SingleZone.Roll.Clone();
            RecordChange(new ElementDescriptor(oindex, state));
        }

        // Single Vertical value changed.
        void numSingleNormal_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // With no section selected there is nothing to change.
            if (SectionList.SelectedIndex == -1)
                return;

            int index = SectionList.SelectedIndex;
            // The minus signs cancel, so the box value is multiplied by 9.80665, which turns 2
            // into 19.6133.
            double value = -NormalInputMini.Value * -9.80665;

            // Builds the same before/after state as the roll box, with only the normal After.Value
            // replaced.
            SingleZoneState state = BuildSingleZoneState(ref Sections, index);
            state.Normal.After.Value = value;
            suppressUpdates = true;
            NormalSlider.Value = NormalInputMini.Value;
            suppressUpdates = false;

            RecordChange(new ElementDescriptor(index, state));
            
            Sections[index].SingleZone.Normal.Value = value;
            RefreshSections(ref Sections, index, PixelScale);
        }
        // Single normal slider value changed.
        void NormalSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (suppressUpdates)
                return;

            int index = SectionList.SelectedIndex;
            // Follows the same drag-record pattern as the roll slider.
            if (activeUndoRecord == null && recordEdits)
                activeUndoRecord = new ElementDescriptor(index, BuildSingleZoneState(ref Sections, index));

            NormalInputMini.ValueNoEvent = NormalSlider.Value;
            // The section gets the slider value times 9.80665, the inverse of the display scaling.
            Sections[index].SingleZone.Normal.Value = -NormalInputMini.Value * -9.80665;
            RefreshSections(ref Sections, index, PixelScale);
        }

        // Single Vertical mouse up.
        void NormalSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (activeUndoRecord == null)
                return;

            activeUndoRecord.SingleZoneData.Normal.After.Value = -NormalInputMini.Value * -9.80665;
            RecordChange(activeUndoRecord);
            activeUndoRecord = null;
        }

        // Single vertical mouse down.
        void NormalReset_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A plain click resets the normal load to 0, while a Shift-click animates it to a
            // value derived from FourthPoint().Initial.
            if (Keyboard.Modifiers != ModifierKeys.Shift)
            {
                // Equilibrium vertical.
                if (NormalSlider.Value != 0)
                {
                    // Recording is paused for the animation, and the reset is recorded once with 0
                    // as the after value.
                    recordEdits = false;

                    int index = SectionList.SelectedIndex;
                    SingleZoneState state = BuildSingleZoneState(ref Sections, index);
                    state.Normal.After.Value = 0;
                    RecordChange(new ElementDescriptor(index, state));

                    DoubleAnimation g1 = new DoubleAnimation(NormalSlider.Value, 0,
                        TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
                    g1.Completed += EnableRecording;
                    NormalSlider.BeginAnimation(Slider.ValueProperty, g1);
                    NormalSlider.Value = 0;
                }
            }
            else
            {
                // Unbalance vertical.
                recordEdits = false;

                int index = SectionList.SelectedIndex;
                // The display target is 1 + Initial / -9.80665 and the stored value is 9.80665 -
                // Initial. With Initial = -9.80665, the slider goes to 2 and the section gets
                // 19.6133, which is 2 * 9.80665, the same value the slider handler would write for
                // 2.
                double to = 1 + (Sections[index].FourthPoint().Initial / -9.80665);

                double value = -Sections[index].FourthPoint().Initial - -9.80665;
                SingleZoneState state = BuildSingleZoneState(ref Sections, index);
                state.Normal.After.Value = value;
                RecordChange(new ElementDescriptor(index, state));

                DoubleAnimation g1 = new DoubleAnimation(NormalSlider.Value, to,
                    TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
                g1.Completed += EnableRecording;
                NormalSlider.BeginAnimation(Slider.ValueProperty, g1, HandoffBehavior.SnapshotAndReplace);
                NormalSlider.Value = to;
            }
        }

        // Single vertical direction changed.
        void NormalUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suppressUpdates || Sections == null)
                return;

            int index = SectionList.SelectedIndex;
            SingleZoneState state = BuildSingleZoneState(ref Sections, index);
            // Only the After kind changes in the recorded state; the value stays as it was.
            state.Normal.After.Kind = (ItemKind)NormalUnitCombo.SelectedIndex;
            RecordChange(new ElementDescriptor(index, state));

            Sections[index].SingleZone.Normal.Kind = (ItemKind)NormalUnitCombo.SelectedIndex;
            RefreshSections(ref Sections, index, PixelScale);
        }
        // Single vertical figure button clicked.
        void NormalCurve_Click(object sender, MouseButtonEventArgs e)
        {
            int oindex = SectionList.SelectedIndex;
            double center = Sections[oindex].SingleZone.Normal.Shift;
            double tension = Sections[oindex].SingleZone.Normal.Skew;
            double span = Sections[oindex].SingleZone.Normal.Scale;

            SingleZoneState state = BuildSingleZoneState(ref Sections, oindex);
            suppressUpdates = true;
            // The combo is switched to index 8 under suppressUpdates, as in RollCurve_Click, so
            // NormalUnit_SelectionChanged doesn't run its recording.
            if (NormalUnitCombo.SelectedIndex != 8)
                NormalUnitCombo.SelectedIndex = 8;
            suppressUpdates = false;

            // Opens the transition for the normal load under CurveKind.Second, and the section's
            // normal is cloned into After once the call returns.
            timewarpTransition.ShowTransition(state.Normal.Before.Style, CurveKind.Second, center, tension, span, oindex, -1);
            state.Normal.After = Sections[oindex].SingleZone.Normal.Clone();
            RecordChange(new ElementDescriptor(oindex, state));
        }

        // Single Lateral value changed.
        void numSingleLateral_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // With no section selected there is nothing to change.
            if (SectionList.SelectedIndex == -1)
                return;

            int index = SectionList.SelectedIndex;

            // Uses the same scaling as the normal load, so 0.5 in the box is stored as 4.9033.
            double value = -LateralInputMini.Value * -9.80665;
            SingleZoneState state = BuildSingleZoneState(ref Sections, index);
            state.Lateral.After.Value = value;
            suppressUpdates = true;
            LateralSlider.Value = LateralInputMini.Value;
            suppressUpdates = false;

            RecordChange(new ElementDescriptor(index, state));
            Sections[index].SingleZone.Lateral.Value = value;
            RefreshSections(ref Sections, index, PixelScale);
        }
        // Single lateral slider value changed.
        void LateralSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (suppressUpdates)
                return;

            int index = SectionList.SelectedIndex;
            // Follows the same drag-record pattern as the roll and normal sliders.
            if (activeUndoRecord == null && recordEdits)
                activeUndoRecord = new ElementDescriptor(index, BuildSingleZoneState(ref Sections, index));

            LateralInputMini.ValueNoEvent = LateralSlider.Value;
            // The stored value is the box value times 9.80665.
            Sections[index].SingleZone.Lateral.Value = -LateralInputMini.Value * -9.80665;
            RefreshSections(ref Sections, index, PixelScale);
        }
    }
}
