/*
 * Handles the editor window's 3D preview input, view switching, render options, column resizing
 * and dialogs. Right-click toggles a free-look mode in perspective view. While it is on, MouseMove
 * turns the camera by the cursor's offset from the preview's center and then warps the cursor back
 * to that center. In the front, top and side views, left-drag pans instead, and the button and
 * move handlers share IsDragging and lastMousePosition. The view handlers uncheck the other
 * orthographic toggles, and the zoom slider is faded in and synced to the orthographic width
 * whenever one of those views is chosen. The timewarp handler snapshots a section's roll before
 * and after its dialog and passes both to RecordChange.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace newton2
{
    public partial class Window1 : Window
    {
        private void previewPort_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Free-look only works in perspective mode. Right-clicks in the front, top and
            // side views are ignored.
            if (ViewToggleFront.IsChecked.Value || ViewToggleTop.IsChecked.Value || ViewToggleSide.IsChecked.Value)
            {
                return;
            }

            // Each right-click in perspective flips free-look on or off, so the same button both
            // starts and ends it.
            Preview.IsRunning = !Preview.IsRunning;

            // Collapsing the options panel keeps it from covering the preview while the camera is
            // being steered.
            if (RenderOptionsExpander.IsExpanded)
            {
                RenderOptionsExpander.IsExpanded = false;
            }

            if (Preview.IsRunning)
            {
                // Focus moves to the preview so keyboard input goes there, and the system cursor
                // is hidden because it is pinned to the center.
                Preview.Focus();
                this.Cursor = Cursors.None;

                // WPF cannot place the system cursor, so the center is converted to screen
                // coordinates and set through Windows Forms. MouseMove then measures every offset
                // from this point.
                Point center = new Point(Preview.ActualWidth / 2, Preview.ActualHeight / 2);
                center = Preview.PointToScreen(center);
                System.Windows.Forms.Cursor.Position = new System.Drawing.Point((int)center.X, (int)center.Y);

                // The frame timer runs only while free-look is on, and it is stopped again in the
                // exit path below.
                Preview.FrameTimer.Start();
                return;
            }

            this.Cursor = Cursors.Arrow;
            Preview.FrameTimer.Stop();
        }

        private void previewPort_MouseMove(object sender, MouseEventArgs e)
        {
            if (Preview.IsRunning)
            {
                Point mouse = Mouse.GetPosition(Preview);
                // Offsets are truncated to whole pixels, with Y flipped so that moving up is
                // positive. For example, a cursor 40.7 px right of center gives deltaX 40.
                double deltaX = (int)(mouse.X - Preview.ActualWidth / 2);
                double deltaY = (int)(Preview.ActualHeight / 2 - mouse.Y);
                // Four pixels of offset give one degree of turn, because the Quaternion
                // constructor takes its angle in degrees. Here deltaX 40 gives a -10 degree yaw.
                double sensitivity = 4;

                // turn around the camera's up axis
                Preview.perspectiveCamera.Transform = new Transform3DGroup();
                Vector3D up = Preview.perspectiveCamera.UpDirection;
                // The look vector is rotated as the pure quaternion (x, y, z, 0) by the sandwich
                // q·v·q̄. The vector part of the product is read back through Axis, which WPF
                // returns normalized, so the look direction stays unit length.
                Quaternion rotation = new Quaternion(up, -deltaX / sensitivity);
                Quaternion inverse = rotation;
                inverse.Conjugate();
                Vector3D look = Preview.perspectiveCamera.LookDirection;
                Quaternion direction = new Quaternion(look.X, look.Y, look.Z, 0);
                Preview.perspectiveCamera.LookDirection = (rotation * direction * inverse).Axis;

                // tilt around the camera's side axis
                Preview.perspectiveCamera.Transform = new Transform3DGroup();
                up = Preview.perspectiveCamera.UpDirection;
                look = Preview.perspectiveCamera.LookDirection;
                // The side axis is rebuilt from the already-yawed look direction, so the pitch is
                // applied about the camera's current horizontal axis and not the old one.
                Vector3D side = Vector3D.CrossProduct(up, look);
                rotation = new Quaternion(side, -deltaY / sensitivity);
                inverse = rotation;
                inverse.Conjugate();
                look = Preview.perspectiveCamera.LookDirection;
                direction = new Quaternion(look.X, look.Y, look.Z, 0);
                Preview.perspectiveCamera.LookDirection = (rotation * direction * inverse).Axis;

                // Re-centering after each move makes the next event's offset relative to this
                // frame, so the camera keeps turning without the cursor reaching the screen edge.
                Point center = new Point(Preview.ActualWidth / 2, Preview.ActualHeight / 2);
                center = Preview.PointToScreen(center);
                System.Windows.Forms.Cursor.Position = new System.Drawing.Point((int)center.X, (int)center.Y);
                return;
            }

            // Panning only happens after MouseLeftButtonDown has set IsDragging in an orthographic
            // view.
            if (Preview.IsDragging)
            {
                Point current = Mouse.GetPosition(Preview);
                // Pixel movement is divided by 50, so a 100 px drag pans 2 units.
                // lastMousePosition is then advanced so that each event applies only its own
                // increment.
                Preview.PanUp((current.Y - lastMousePosition.Y) / 50);
                Preview.PanLeft((current.X - lastMousePosition.X) / 50);
                lastMousePosition = current;
            }
        }

        private void previewPort_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Left-drag panning is limited to the orthographic views, and e.Handled keeps the
            // press from reaching other handlers.
            if (ViewToggleSide.IsChecked.Value || ViewToggleFront.IsChecked.Value || ViewToggleTop.IsChecked.Value)
            {
                lastMousePosition = Mouse.GetPosition(Preview);
                Preview.IsDragging = true;
                e.Handled = true;
            }
        }

        private void previewPort_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The drag ends only in an orthographic view. A release after switching to perspective
            // leaves IsDragging as it was.
            if (ViewToggleSide.IsChecked.Value || ViewToggleFront.IsChecked.Value || ViewToggleTop.IsChecked.Value)
            {
                Preview.IsDragging = false;
            }
        }

        private void CollapseOptionsWhenIdle(object sender, RoutedEventArgs e)
        {
            // The expander stays open while the pointer is over it and collapses otherwise.
            if (!RenderOptionsExpander.IsMouseOver)
            {
                RenderOptionsExpander.IsExpanded = false;
            }
        }

        private void ApplyRenderSettings(object sender, RoutedEventArgs e)
        {
            shadowsEnabled = ShadowsCheckBox.IsChecked.Value;
            // Each fin-type flag can be true only when the fins box is checked, so unchecking fins
            // clears all three at once.
            finTypeZeroActive = FinsCheckBox.IsChecked.Value && FinTypeNoneRadio.IsChecked.Value;
            finTypeOneActive = FinsCheckBox.IsChecked.Value && FinTypeOneRadio.IsChecked.Value;
            finTypeTwoActive = FinsCheckBox.IsChecked.Value && FinTypeTwoRadio.IsChecked.Value;

            // The sections are rebuilt so the new shadow and fin flags show up. Before any track
            // exists, Sections is null and only the flags are stored.
            if (Sections != null)
            {
                RefreshSections(ref Sections, 0, PixelScale);
            }
        }

        private void SetEdgeModeUnspecified(object sender, RoutedEventArgs e)
        {
            // Unspecified restores WPF's default anti-aliased edges on the viewport, while the
            // Aliased handler below turns edge anti-aliasing off.
            RenderOptions.SetEdgeMode(Preview.Viewport, EdgeMode.Unspecified);
        }

        private void SetEdgeModeAliased(object sender, RoutedEventArgs e)
        {
            RenderOptions.SetEdgeMode(Preview.Viewport, EdgeMode.Aliased);
        }

        private void ShowStatusText(object sender, RoutedEventArgs e)
        {
            // The null check skips the change when CurvedUnitTextB has not been created yet.
            if (CurvedUnitTextB != null)
            {
                CurvedUnitTextB.Visibility = Visibility.Visible;
            }
        }

        private void HideStatusText(object sender, RoutedEventArgs e)
        {
            CurvedUnitTextB.Visibility = Visibility.Hidden;
        }

        private void ShowFrontView(object sender, RoutedEventArgs e)
        {
            // Clearing the other two toggles keeps at most one orthographic view checked.
            // ShowTopView and ShowSideView do the same for their own view.
            if (ViewToggleSide.IsChecked.Value)
            {
                ViewToggleSide.IsChecked = false;
            }
            if (ViewToggleTop.IsChecked.Value)
            {
                ViewToggleTop.IsChecked = false;
            }

            Preview.SetViewMode(CameraView.Front);
            // The slider is synced to the camera's current orthographic width, so the first drag
            // continues from the actual zoom level.
            ZoomSlider.Value = Preview.GetOrthoWidth();

            if (!ZoomSlider.IsVisible)
            {
                ZoomSlider.Visibility = Visibility.Visible;
                // The fade starts from the current opacity, so an interrupted fade-out reverses
                // smoothly, and SnapshotAndReplace drops the running animation. With
                // FillBehavior.Stop the property falls back to its base value when the fade ends,
                // so the base value is set to 1 so that it stays visible.
                DoubleAnimation fadeIn = new DoubleAnimation(ZoomSlider.Opacity, 1, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
                ZoomSlider.BeginAnimation(UIElement.OpacityProperty, fadeIn, HandoffBehavior.SnapshotAndReplace);
                ZoomSlider.Opacity = 1;
            }
        }

        private void ShowPerspectiveView(object sender, RoutedEventArgs e)
        {
            // Perspective is applied only when no orthographic toggle is checked. If this runs
            // because another view's handler cleared a toggle, that view's toggle is already set,
            // so the camera is left alone.
            if (ViewToggleSide.IsChecked.Value || ViewToggleFront.IsChecked.Value || ViewToggleTop.IsChecked.Value)
            {
                return;
            }

            Preview.SetViewMode(CameraView.Perspective);

            if (ZoomSlider.IsVisible)
            {
                DoubleAnimation fadeOut = new DoubleAnimation(ZoomSlider.Opacity, 0, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
                // Visibility is set to Hidden only after the fade finishes, which keeps the slider
                // on screen while it fades. Hidden keeps its layout space, and IsVisible turns
                // false, so the next orthographic view fades it back in.
                fadeOut.Completed += new EventHandler(HideSliderAfterFade);
                ZoomSlider.BeginAnimation(UIElement.OpacityProperty, fadeOut, HandoffBehavior.SnapshotAndReplace);
                ZoomSlider.Opacity = 0;
            }
        }

        /// <summary>
        /// Called when the fade-out started in ShowPerspectiveView completes.
        /// </summary>
        private void HideSliderAfterFade(object sender, EventArgs e)
        {
            ZoomSlider.Visibility = Visibility.Hidden;
        }

        private void ShowTopView(object sender, RoutedEventArgs e)
        {
            if (ViewToggleSide.IsChecked.Value)
            {
                ViewToggleSide.IsChecked = false;
            }
            if (ViewToggleFront.IsChecked.Value)
            {
                ViewToggleFront.IsChecked = false;
            }

            Preview.SetViewMode(CameraView.Top);
            ZoomSlider.Value = Preview.GetOrthoWidth();

            if (!ZoomSlider.IsVisible)
            {
                ZoomSlider.Visibility = Visibility.Visible;
                DoubleAnimation fadeIn = new DoubleAnimation(ZoomSlider.Opacity, 1, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
                ZoomSlider.BeginAnimation(UIElement.OpacityProperty, fadeIn, HandoffBehavior.SnapshotAndReplace);
                ZoomSlider.Opacity = 1;
            }
        }

        private void ShowSideView(object sender, RoutedEventArgs e)
        {
            if (ViewToggleFront.IsChecked.Value)
            {
                ViewToggleFront.IsChecked = false;
            }
            if (ViewToggleTop.IsChecked.Value)
            {
                ViewToggleTop.IsChecked = false;
            }

            Preview.SetViewMode(CameraView.Side);
            ZoomSlider.Value = Preview.GetOrthoWidth();

            if (!ZoomSlider.IsVisible)
            {
                ZoomSlider.Visibility = Visibility.Visible;
                DoubleAnimation fadeIn = new DoubleAnimation(ZoomSlider.Opacity, 1, TimeSpan.FromMilliseconds(250), FillBehavior.Stop);
                ZoomSlider.BeginAnimation(UIElement.OpacityProperty, fadeIn, HandoffBehavior.SnapshotAndReplace);
                ZoomSlider.Opacity = 1;
            }
        }

        private void OnZoomSliderChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // In perspective view, slider changes are ignored and only the orthographic camera
            // width follows the slider.
            if (ViewToggleSide.IsChecked.Value || ViewToggleFront.IsChecked.Value || ViewToggleTop.IsChecked.Value)
            {
                Preview.SetOrthoWidth(ZoomSlider.Value);
            }
        }

        private void OpenOptionsDialog(object sender, RoutedEventArgs e)
        {
            // Confirmed is read as soon as ShowOptions returns. A confirmed dialog is saved and
            // then reloaded; otherwise ApplySettings is called with the form instead.
            optionsForm.ShowOptions();

            if (optionsForm.Confirmed)
            {
                SaveSettings(ref optionsForm);
                LoadSettings();
            }
            else
            {
                ApplySettings(ref optionsForm);
            }

            // The active undo record is cleared on both paths, so later edits start a fresh
            // record.
            activeUndoRecord = null;
        }

        private void OpenDerivativePanel(object sender, RoutedEventArgs e)
        {
            derivativePanel.Show();

            int selIndex = SectionList.SelectedIndex;

            // The panel's phase decides which list's selection is passed with the section index. A
            // phase other than these three opens the panel without rendering a selection.
            switch (derivativePanel.phase)
            {
                case CurveKind.First:
                    derivativePanel.RenderSelection(selIndex, FirstPointList.SelectedIndex);
                    break;
                case CurveKind.Second:
                    derivativePanel.RenderSelection(selIndex, MomentList.SelectedIndex);
                    break;
                case CurveKind.Third:
                    derivativePanel.RenderSelection(selIndex, LoadList.SelectedIndex);
                    break;
            }

            derivativePanelOpen = true;
        }

        private void CloseDerivativePanel(object sender, RoutedEventArgs e)
        {
            derivativePanel.RefreshOnDispatcher();
            derivativePanelOpen = false;
        }

        private void ExportTrack(object sender, RoutedEventArgs e)
        {
            savePanel.ShowWithSections(ref Sections);

            // Export goes ahead only when the dialog was accepted and a path was given, and every
            // option is read from the dialog after it closes.
            if (savePanel.DialogAccepted && savePanel.GetFilePath() != string.Empty)
            {
                bool endCap = savePanel.GetEndCap();
                bool smooth = savePanel.GetSmoothEnabled();
                bool startCap = savePanel.GetStartCap();
                bool closedPath = savePanel.GetClosedPath();
                int smoothing = savePanel.GetSmoothingValue();
                int taper = savePanel.GetTaperValue();
                int segmentLength = savePanel.GetSegmentLengthValue();
                int startSection = savePanel.GetStartSectionIndex();
                int endSection = savePanel.GetEndSectionIndex();

                // The export uses only sections from startSection to endSection. The two literal
                // false arguments fix those options for every export from this dialog.
                trackExporter.ExportToNoLimits(savePanel.GetFilePath(), ref Sections, endCap, startCap, false, smooth, false, closedPath,
                                                   segmentLength, smoothing, taper, DampingInput.Value, startSection, endSection);

                // Only the file name, including its extension, is kept, not the directory.
                loadedFileName = new FileInfo(savePanel.GetFilePath()).Name;
            }
        }

        private void UndoAction(object sender, RoutedEventArgs e)
        {
            // Undo and Redo are called only when their stack has an entry, so clicking with an
            // empty history does nothing.
            if (undoStack.Count > 0)
            {
                Undo();
            }
        }

        private void RedoAction(object sender, RoutedEventArgs e)
        {
            if (redoStack.Count > 0)
            {
                Redo();
            }
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            bool iscancel = false;
            MessageBox dialog;

            // Display preferences are saved before the unsaved-changes prompt, so they persist
            // even if the user then cancels the exit.
            newton2.Properties.Settings.Default.Shadows = shadowsEnabled;
            newton2.Properties.Settings.Default.Fins = FinsCheckBox.IsChecked.Value;

            // Fin type is stored as 0, 1 or 2. It is 2 whenever neither of the first two radios is
            // checked.
            if ((bool)FinTypeNoneRadio.IsChecked)
            {
                newton2.Properties.Settings.Default.FinType = 0;
            }
            else if ((bool)FinTypeOneRadio.IsChecked)
            {
                newton2.Properties.Settings.Default.FinType = 1;
            }
            else
            {
                newton2.Properties.Settings.Default.FinType = 2;
            }

            newton2.Properties.Settings.Default.AntiAlias = AntiAliasCheckBox.IsChecked.Value;
            newton2.Properties.Settings.Default.Position = PositionCheckBox.IsChecked.Value;

            newton2.Properties.Settings.Default.Save();

            // With no unsaved changes, iscancel stays false and the app shuts down without asking.
            // Otherwise a false result from the dialog cancels the close.
            if (hasUnsavedChanges)
            {
                dialog = new MessageBox(this);
                iscancel = !dialog.ShowMessageWithButtons("If you exit now, any unsaved changes will be lost. Do you still wish to exit?", "Unsaved Changes", "Exit", "Cancel");
            }

            if (iscancel)
            {
                e.Cancel = true;
            }
            else
            {
                Application.Current.Shutdown();
            }
        }

        private void OpenTimewarpTransition(object sender, MouseButtonEventArgs e)
        {
            var selIndex = SectionList.SelectedIndex;
            // Builds a snapshot of the selected section's curved state, whose Roll.Before supplies
            // the start value, end value and length passed to the dialog.
            CurvedState sel = BuildCurvedState(ref Sections, selIndex);

            double startValue = sel.Roll.Before.Shift;
            double endValue = sel.Roll.Before.Skew;
            double length = sel.Roll.Before.Scale;

            // The flag is raised around the combo change so code that checks suppressUpdates skips
            // its reaction to this programmatic index change.
            suppressUpdates = true;

            if (CurveRollTypeCombo.SelectedIndex != 8)
            {
                CurveRollTypeCombo.SelectedIndex = 8;
            }

            suppressUpdates = false;

            // The -1 argument and the index 8 above are passed through as given.
            timewarpTransition.ShowTransition(sel.Roll.Before.Style, CurveKind.First, startValue, endValue, length, selIndex, -1);

            // The after-state is captured only once ShowTransition has returned. Paired with the
            // earlier snapshot, it lets RecordChange store both sides of the edit for undo.
            sel.Roll.After = Sections[selIndex].Curved.Roll.Clone();

            RecordChange(new ElementDescriptor(selIndex, sel));
        }

        private void ResizeLeftPaneOnDrag(object sender, MouseEventArgs e)
        {
            // l is MinWidth as a fraction of the window width, and resizing happens only while the
            // window is at most twice its minimum. For example, MinWidth 800 and width 1000 give l
            // 0.8, so the column gets 160*. At width 1600, l is 0.5 and gives 100*, matching the
            // reset value.
            double l = MinWidth / this.ActualWidth;

            if (l < 0.5 || !dynamicResize)
            {
                return;
            }

            GridLength gl2 = new GridLength(200 * l, GridUnitType.Star);

            LabelColumn.Width = gl2;
        }

        /// <summary>
        /// Returns the column to the 100* weight shared by all the reset handlers, as long as
        /// dynamic resizing is on.
        /// </summary>
        private void ResetLeftPaneWidth(object sender, MouseEventArgs e)
        {
            if (!dynamicResize)
            {
                return;
            }

            GridLength gl2 = new GridLength(100, GridUnitType.Star);
            LabelColumn.Width = gl2;
        }

        private void ResizeCenterPaneOnDrag(object sender, MouseEventArgs e)
        {
            double l = MinWidth / this.ActualWidth;

            if (l < 0.5 || !dynamicResize)
            {
                return;
            }

            GridLength gl2 = new GridLength(l * 200, GridUnitType.Star);

            ValueColumn.Width = gl2;
        }

        private void ResetCenterPaneWidth(object sender, MouseEventArgs e)
        {
            if (!dynamicResize)
            {
                return;
            }

            GridLength gl2 = new GridLength(100, GridUnitType.Star);
            ValueColumn.Width = gl2;
        }

        private void ResizeRightPaneOnDrag(object sender, MouseEventArgs e)
        {
            double l = MinWidth / this.ActualWidth;

            if (l < 0.5 || !dynamicResize)
            {
                return;
            }

            GridLength gl2 = new GridLength(l * 200, GridUnitType.Star);

            UnitColumn.Width = gl2;
        }

        private void ResetRightPaneWidth(object sender, MouseEventArgs e)
        {
            if (!dynamicResize)
            {
                return;
            }

            GridLength gl2 = new GridLength(100, GridUnitType.Star);
            UnitColumn.Width = gl2;
        }

        private void ShowConversionPanel(object sender, RoutedEventArgs e)
        {
            conversionPanel.Show();
        }

        private void HideConversionPanel(object sender, RoutedEventArgs e)
        {
            conversionPanel.RequestHide();
        }

        private void AdvancedTransition_Click(object sender, MouseButtonEventArgs e)
        {
            // The panel receives Sections by reference and is shown modally with this window as
            // owner, so the editor is blocked until it closes.
            AdvancedTransitionPanel advPan = new AdvancedTransitionPanel(this, ref Sections);
            advPan.Owner = this;
            advPan.ShowDialog();
        }

        private void ResizeOuterLeftOnDrag(object sender, MouseEventArgs e)
        {
            double l = MinWidth / this.ActualWidth;

            if (l < 0.5 || !dynamicResize)
            {
                return;
            }

            // Unlike the inner-column handlers, the outer ones mark the event handled once a
            // resize applies, which stops it from bubbling to handlers further up the tree.
            e.Handled = true;

            GridLength gl2 = new GridLength(200 * l, GridUnitType.Star);
            MultiLabelColumn.Width = gl2;
        }

        private void ResetOuterLeftWidth(object sender, MouseEventArgs e)
        {
            if (!dynamicResize)
            {
                return;
            }

            GridLength gl2 = new GridLength(100, GridUnitType.Star);
            MultiLabelColumn.Width = gl2;
        }

        private void ResizeOuterCenterOnDrag(object sender, MouseEventArgs e)
        {
            double l = MinWidth / this.ActualWidth;

            if (l < 0.5 || !dynamicResize)
            {
                return;
            }
            e.Handled = true;

            GridLength gl2 = new GridLength(200 * l, GridUnitType.Star);
            MultiValueColumn.Width = gl2;
        }

        private void ResetOuterCenterWidth(object sender, MouseEventArgs e)
        {
            if (!dynamicResize)
            {
                return;
            }

            GridLength gl2 = new GridLength(100, GridUnitType.Star);
            MultiValueColumn.Width = gl2;
        }

        private void ResizeOuterRightOnDrag(object sender, MouseEventArgs e)
        {
            double l = MinWidth / this.ActualWidth;

            if (l < 0.5 || !dynamicResize)
            {
                return;
            }

            e.Handled = true;

            GridLength gl2 = new GridLength(200 * l, GridUnitType.Star);
            MultiUnitColumn.Width = gl2;
        }

        private void ResetOuterRightWidth(object sender, MouseEventArgs e)
        {
            if (!dynamicResize)
            {
                return;
            }

            GridLength gl2 = new GridLength(100, GridUnitType.Star);
            MultiUnitColumn.Width = gl2;
        }

        private void RefreshSectionList(object sender, RoutedEventArgs e)
        {
            SectionList.Items.Refresh();
        }

        private void InsertSectionBefore(object sender, RoutedEventArgs e)
        {
            // With no selection, SelectedIndex is -1, so this passes -1 and InsertSectionAfter
            // passes 0.
            InsertSection(SectionList.SelectedIndex);
        }

        private void InsertSectionAfter(object sender, RoutedEventArgs e)
        {
            InsertSection(SectionList.SelectedIndex + 1);
        }

        private void BlockControlClick(object sender, MouseButtonEventArgs e)
        {
            // The click is swallowed only when Ctrl alone is held. Ctrl combined with Shift or Alt
            // does not match and passes through.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                e.Handled = true;
            }
        }
    }
}
