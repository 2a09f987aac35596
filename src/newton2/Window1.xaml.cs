/*
 * Hosts the main editing window: it keeps an ordered list of track sections, passes them through a
 * Trajectory and then a SceneBuilder, and binds them to the section list, the three keyframe lists
 * and the preview viewport. Input fields supply starting values for the first section, and the
 * units choice sets PixelScale, which turns keyframe times into step counts. Every recompute goes
 * through RefreshSections, which runs from a start index to the end of the list and puts section
 * i's Visual into viewport child i+4. Undo pops an edit record, dispatches it by kind to a handler
 * that reverses it, and moves it to the redo stack; RestoreSnapshot replaces the whole list and
 * empties both stacks. Stored application settings set the ranges of sliders and numeric inputs
 * and are mirrored into the options form.
 */
namespace newton2 {
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Media.Animation;
  using System.Windows.Media.Media3D;
public sealed partial class Window1 : Window {
  /// <summary>
  /// Steps per unit of keyframe time: a StepCount is Time times this value, so at the default 1000
  /// a time of 0.25 gives 250 steps. The units box resets it to 100, 1000, 10000 or 100000.
  /// </summary>
  internal double PixelScale = 1000;
  private bool shadowsEnabled;
  private bool finTypeZeroActive;
  private bool finTypeOneActive;
  private bool finTypeTwoActive;
  /// <summary>
  /// Edit records for undo; Undo pops from here and pushes the same record onto redoStack, and
  /// RestoreSnapshot empties both stacks.
  /// </summary>
  private Stack<ElementDescriptor> undoStack;
  private Stack<ElementDescriptor> redoStack;
  /// <summary>
  /// Raised around batches of programmatic input changes (initial keyframe bindings, snapshot
  /// loading) and lowered again before the RefreshSections that follows.
  /// </summary>
  private bool suppressUpdates;
  private bool recordEdits = true;
  private bool curveRecording = true;
  private ElementDescriptor activeUndoRecord;
  private System.Windows.Point lastMousePosition;
  private System.Windows.Point lastMousePosition2 = new System.Windows.Point();
  private bool derivativePanelOpen;
  private bool dynamicResize;
  private bool hasUnsavedChanges = true;
  private bool isRotating;
  /// <summary>
  /// Created from the gravity scale input. SyncSectionInputs and RestoreSnapshot later overwrite
  /// its Weight and Damping.
  /// </summary>
  private Trajectory physics;
  private SceneBuilder forceModel;
  /// <summary>
  /// Section i is labelled "Section i+1" and its visual sits at viewport child i+4. RestoreSnapshot
  /// swaps in a new list object, so the panels holding the old one are re-pointed there.
  /// </summary>
  internal System.Collections.Generic.List<Component> Sections;
  newton2.OptionsForm optionsForm = new newton2.OptionsForm();
  newton2.ConversionPanel conversionPanel = new newton2.ConversionPanel();
  NoLimitsExporter trackExporter = new NoLimitsExporter();
  newton2.DerivativePanel derivativePanel;
  System.Windows.Forms.OpenFileDialog openDialog = new System.Windows.Forms.OpenFileDialog();
  System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
  newton2.SavePanel savePanel;
  newton2.TimewarpTransition timewarpTransition;
  double curveAngle = 60;
  double leadIn = 15;
  double leadOut = 15;
  string openedFilePath = "";
  string loadedFileName = "";

  public Window1() {
    this.InitializeComponent();
    this.InitializeState();
  }

  void InitializeState() {
    // Open and save dialogs both accept only .newt2 files.
    openDialog.Filter = "newton files|*.newt2";
    openDialog.DefaultExt = "newt2";
    saveDialog.Filter = "newton files|*.newt2";
    saveDialog.DefaultExt = "newt2";
    FirstPointSlider.Tag = 0;
    // Must stay an int, because UndoSectionRemove unboxes it with (int) to compare against
    // SelectedIndex.
    SectionList.Tag = 1;
    // The lead-out slider's selection lies on the negative side: lead-out 15 sets SelectionStart
    // to -15, while lead-in 15 sets SelectionEnd to 15.
    CurveLeadInSlider.SelectionEnd = leadIn;
    CurveLeadOutSlider.SelectionStart = -leadOut;
    // 100 is only the starting capacity of each history stack, not a limit.
    undoStack = new System.Collections.Generic.Stack<ElementDescriptor>(100);
    redoStack = new System.Collections.Generic.Stack<ElementDescriptor>(100);
    physics = new Trajectory(GravityScaleInput.Value);
    forceModel = new SceneBuilder(DampingInput.Value);
    Sections = new System.Collections.Generic.List<Component>();
    Component section = new Component(Priority.nodePressure, 1, PixelScale);
    section.Label = "Section 1";
    section.Mode(Toggle.Off);
    section.SingleZone.Time = 1;
    // Truncates rather than rounds: a Time of 1 at PixelScale 1000 gives 1000 steps. For
    // keyframes, UpdateSampleValues uses Math.Round instead.
    section.SingleZone.StepCount = (int)(section.SingleZone.Time*PixelScale);
    section.SixthPoint().Initial = SingleTimeInput.Value;
    section.SeventhPoint().Initial = MultiTimeInput.Value;
    section.EighthPoint().Initial = MultiLoadInput.Value;
    section.NinthPoint().Initial = LateralInput.Value;
    section.FourthPoint().Initial = -GravityInput.Value*physics.Gravity;
    Sections.Add(section);
    // Must follow Sections.Add, because SyncSectionInputs returns at once on an empty list. It
    // also sets PixelScale from the units box and rescales every step count.
    SyncSectionInputs();
    // Placeholder for section 0. RefreshSections assigns child index 0+4, so four children must
    // already sit ahead of the section visuals.
    Preview.Viewport.Children.Add(new System.Windows.Media.Media3D.ModelVisual3D());
    SectionList.ItemsSource = Sections;
    // Setting the selection before the refresh gives RefreshSections a non-negative index, so it
    // updates the labels instead of returning early.
    SectionList.SelectedItem = Sections[0];
    suppressUpdates = true;
    // The three keyframe lists bind directly to the three MultiZone tracks of section 0.
    FirstPointList.ItemsSource = Sections[0].MultiZone.FirstTrack.Keyframes;
    MomentList.ItemsSource = Sections[0].MultiZone.SecondTrack.Keyframes;
    LoadList.ItemsSource = Sections[0].MultiZone.ThirdTrack.Keyframes;
    // These lead-in and lead-out values replace the earlier 15 while suppressUpdates is raised.
    CurveLeadInSlider.SelectionEnd = 45;
    CurveLeadOutSlider.SelectionStart = -45;
    suppressUpdates = false;
    // Full recompute from index 0 before the panels below are built on the same list.
    RefreshSections(ref Sections, 0, PixelScale);
    // Both panels are given the list by ref. RestoreSnapshot later assigns them the replacement
    // list explicitly.
    derivativePanel = new newton2.DerivativePanel(this, ref Sections, 0, 0);
    timewarpTransition = new newton2.TimewarpTransition(this, ref Sections);
    savePanel = new newton2.SavePanel();
    // Stored settings go into the window's controls first, then into the options form, so both
    // show the same limits.
    LoadSettings();
    ApplySettings(ref optionsForm);
  }

  void LoadSettings() {
    // Signed quantities get a symmetric range: a stored RollSingle of 180 lets the mini input and
    // the slider run from -180 to 180. Time, length, angle, lead-in and radius settings set only
    // an upper bound.
    RollInputMini.Max = newton2.Properties.Settings.Default.RollSingle;
    RollInputMini.Min = -newton2.Properties.Settings.Default.RollSingle;
    RollSlider.Maximum = newton2.Properties.Settings.Default.RollSingle;
    RollSlider.Minimum = -newton2.Properties.Settings.Default.RollSingle;
    NormalInputMini.Max = newton2.Properties.Settings.Default.NormalSingle;
    NormalInputMini.Min = -newton2.Properties.Settings.Default.NormalSingle;
    NormalSlider.Maximum = newton2.Properties.Settings.Default.NormalSingle;
    NormalSlider.Minimum = -newton2.Properties.Settings.Default.NormalSingle;
    LateralInputMini.Max = newton2.Properties.Settings.Default.LateralSingle;
    LateralInputMini.Min = -newton2.Properties.Settings.Default.LateralSingle;
    LateralSlider.Maximum = newton2.Properties.Settings.Default.LateralSingle;
    LateralSlider.Minimum = -newton2.Properties.Settings.Default.LateralSingle;
    TimeInput.Max = newton2.Properties.Settings.Default.TimeSingle;
    TimeSlider.Maximum = newton2.Properties.Settings.Default.TimeSingle;
    MultiRollInput.Max = newton2.Properties.Settings.Default.RollMulti;
    MultiRollInput.Min = -newton2.Properties.Settings.Default.RollMulti;
    MultiRollSlider.Maximum = newton2.Properties.Settings.Default.RollMulti;
    MultiRollSlider.Minimum = -newton2.Properties.Settings.Default.RollMulti;
    MultiLateralInput.Max = newton2.Properties.Settings.Default.NormalMulti;
    MultiLateralInput.Min = -newton2.Properties.Settings.Default.NormalMulti;
    MultiLateralSlider.Maximum = newton2.Properties.Settings.Default.NormalMulti;
    MultiLateralSlider.Minimum = -newton2.Properties.Settings.Default.NormalMulti;
    MultiNormalInput.Max = newton2.Properties.Settings.Default.LateralMulti;
    MultiNormalInput.Min = -newton2.Properties.Settings.Default.LateralMulti;
    MultiNormalSlider.Maximum = newton2.Properties.Settings.Default.LateralMulti;
    MultiNormalSlider.Minimum = -newton2.Properties.Settings.Default.LateralMulti;
    FirstPointNumeric.Max = newton2.Properties.Settings.Default.TimeMulti;
    FirstPointSlider.Maximum = newton2.Properties.Settings.Default.TimeMulti;
    StraightLengthInput.Max = newton2.Properties.Settings.Default.LengthStraight;
    StraightLengthSlider.Maximum = newton2.Properties.Settings.Default.LengthStraight;
    StraightRollInput.Max = newton2.Properties.Settings.Default.RollStraight;
    StraightRollInput.Min = -newton2.Properties.Settings.Default.RollStraight;
    StraightRollSlider.Maximum = newton2.Properties.Settings.Default.RollStraight;
    StraightRollSlider.Minimum = -newton2.Properties.Settings.Default.RollStraight;
    CurveAngleNumeric.Max = newton2.Properties.Settings.Default.AngleCurved;
    CurveAngleSlider.Maximum = newton2.Properties.Settings.Default.AngleCurved;
    CurveLeadInNumeric.Max = newton2.Properties.Settings.Default.InputAngleCurved;
    CurveLeadInSlider.Maximum = newton2.Properties.Settings.Default.InputAngleCurved;
    // The lead-out numeric takes the stored value as its maximum, while its slider takes the
    // negated value as its minimum, matching the negative side used for lead-out.
    CurveLeadOutNumeric.Max = newton2.Properties.Settings.Default.OutputAngleCurved;
    CurveLeadOutSlider.Minimum = -newton2.Properties.Settings.Default.OutputAngleCurved;
    CurveRadiusNumeric.Max = newton2.Properties.Settings.Default.RadiusCurved;
    CurveRadiusSlider.Maximum = newton2.Properties.Settings.Default.RadiusCurved;
    CurveRollMini.Max = newton2.Properties.Settings.Default.RollCurved;
    CurveRollMini.Min = -newton2.Properties.Settings.Default.RollCurved;
    CurveRollSlider.Maximum = newton2.Properties.Settings.Default.RollCurved;
    CurveRollSlider.Minimum = -newton2.Properties.Settings.Default.RollCurved;
    ShadowsCheckBox.IsChecked = newton2.Properties.Settings.Default.Shadows;
    FinsCheckBox.IsChecked = newton2.Properties.Settings.Default.Fins;
    // A FinType of 1 or 2 checks the matching radio. Any other value, including 0, checks the none
    // radio.
    switch ((int)newton2.Properties.Settings.Default.FinType) {
    case 1:
      FinTypeOneRadio.IsChecked = true;
      break;
    case 2:
      FinTypeTwoRadio.IsChecked = true;
      break;
    default:
      FinTypeNoneRadio.IsChecked = true;
      break;
    }
    PositionCheckBox.IsChecked = newton2.Properties.Settings.Default.Position;
    AntiAliasCheckBox.IsChecked = newton2.Properties.Settings.Default.AntiAlias;
    GlassHelper.GlassEnabled = newton2.Properties.Settings.Default.Glass;
    dynamicResize = newton2.Properties.Settings.Default.DynamicResize;
    // Overrides the field's default of true with the SafeExit setting.
    hasUnsavedChanges = newton2.Properties.Settings.Default.SafeExit;
  }

  /// <summary>
  /// One form value feeds both the single and multi variant of each time, roll, normal and lateral
  /// limit. For example, GetDelay writes TimeSingle and TimeMulti alike.
  /// </summary>
  private void SaveSettings(ref newton2.OptionsForm form) {
    newton2.Properties.Settings.Default.TimeSingle = form.GetDelay();
    newton2.Properties.Settings.Default.TimeMulti = form.GetDelay();
    newton2.Properties.Settings.Default.RollSingle = form.GetPitch();
    newton2.Properties.Settings.Default.RollMulti = form.GetPitch();
    newton2.Properties.Settings.Default.NormalSingle = form.GetAcceleration();
    newton2.Properties.Settings.Default.NormalMulti = form.GetAcceleration();
    newton2.Properties.Settings.Default.LateralSingle = form.GetShock();
    newton2.Properties.Settings.Default.LateralMulti = form.GetShock();
    newton2.Properties.Settings.Default.LengthStraight = form.GetRange();
    newton2.Properties.Settings.Default.RollStraight = form.GetHeading();
    newton2.Properties.Settings.Default.AngleCurved = form.GetElevation();
    newton2.Properties.Settings.Default.InputAngleCurved = form.GetAzimuth();
    newton2.Properties.Settings.Default.OutputAngleCurved = form.GetTilt();
    newton2.Properties.Settings.Default.RadiusCurved = form.GetDistance();
    newton2.Properties.Settings.Default.RollCurved = form.GetYaw();
    newton2.Properties.Settings.Default.Glass = form.GetFirstOption();
    newton2.Properties.Settings.Default.DynamicResize = form.GetSecondOption();
    newton2.Properties.Settings.Default.SafeExit = form.GetThirdOption();
    // Save runs once, after every value has been assigned.
    newton2.Properties.Settings.Default.Save();
  }

  /// <summary>
  /// Reads only the single variant of each paired limit. SaveSettings writes the same form value to
  /// both variants, so after a save they agree.
  /// </summary>
  private void ApplySettings(ref newton2.OptionsForm form) {
    form.SetDelay(newton2.Properties.Settings.Default.TimeSingle);
    form.SetPitch(newton2.Properties.Settings.Default.RollSingle);
    form.SetAcceleration(newton2.Properties.Settings.Default.NormalSingle);
    form.SetShock(newton2.Properties.Settings.Default.LateralSingle);
    form.SetRange(newton2.Properties.Settings.Default.LengthStraight);
    form.SetHeading(newton2.Properties.Settings.Default.RollStraight);
    form.SetElevation(newton2.Properties.Settings.Default.AngleCurved);
    form.SetAzimuth(newton2.Properties.Settings.Default.InputAngleCurved);
    form.SetTilt(newton2.Properties.Settings.Default.OutputAngleCurved);
    form.SetDistance(newton2.Properties.Settings.Default.RadiusCurved);
    form.SetYaw(newton2.Properties.Settings.Default.RollCurved);
    form.SetFirstOption(newton2.Properties.Settings.Default.Glass);
    form.SetSecondOption(newton2.Properties.Settings.Default.DynamicResize);
    form.SetThirdOption(newton2.Properties.Settings.Default.SafeExit);
  }

  /// <summary>
  /// Starting values go only into section 0, and into all four of its zone kinds, so they hold
  /// whichever kind that section uses.
  /// </summary>
  private void SyncSectionInputs() {
    if (Sections == null || Sections.Count == 0) return;
    Component section = Sections[0];
    section.SingleZone.Bottom.Initial = SingleTimeInput.Value;
    section.MultiZone.Bottom.Initial = SingleTimeInput.Value;
    section.Straight.Bottom.Initial = SingleTimeInput.Value;
    section.Curved.BottomPoint.Initial = SingleTimeInput.Value;
    section.SingleZone.Left.Initial = MultiTimeInput.Value;
    section.MultiZone.Left.Initial = MultiTimeInput.Value;
    section.Straight.Left.Initial = MultiTimeInput.Value;
    section.Curved.LeftPoint.Initial = MultiTimeInput.Value;
    section.SingleZone.Right.Initial = MultiLoadInput.Value;
    section.MultiZone.Right.Initial = MultiLoadInput.Value;
    section.Straight.Right.Initial = MultiLoadInput.Value;
    section.Curved.RightPoint.Initial = MultiLoadInput.Value;
    section.SingleZone.Scale.Initial = LateralInput.Value;
    section.MultiZone.Scale.Initial = LateralInput.Value;
    section.Straight.Scale.Initial = LateralInput.Value;
    section.Curved.ScalePoint.Initial = LateralInput.Value;
    // The two negations cancel: a gravity input of 1 stores 9.80665. In the next group, a normal
    // input of 1 stores -9.80665.
    section.SingleZone.Centre.Initial = -GravityInput.Value*-9.80665;
    section.MultiZone.Centre.Initial = -GravityInput.Value*-9.80665;
    section.Straight.Centre.Initial = -GravityInput.Value*-9.80665;
    section.Curved.CentrePoint.Initial = -GravityInput.Value*-9.80665;
    section.SingleZone.Top.Initial = NormalInput.Value*-9.80665;
    section.MultiZone.Top.Initial = NormalInput.Value*-9.80665;
    section.Straight.Top.Initial = NormalInput.Value*-9.80665;
    section.Curved.TopPoint.Initial = NormalInput.Value*-9.80665;
    // Degrees to radians: a roll input of 90 stores 90·2π/360 ≈ 1.5708.
    section.SingleZone.End.Initial = RollInput.Value*(2*System.Math.PI/360);
    section.MultiZone.End.Initial = RollInput.Value*(2*System.Math.PI/360);
    section.Straight.End.Initial = RollInput.Value*(2*System.Math.PI/360);
    section.Curved.EndPoint.Initial = RollInput.Value*(2*System.Math.PI/360);
    section.SingleZone.Control.Initial = PitchInput.Value*(2*System.Math.PI/360);
    section.MultiZone.Control.Initial = PitchInput.Value*(2*System.Math.PI/360);
    section.Straight.Control.Initial = PitchInput.Value*(2*System.Math.PI/360);
    section.Curved.ControlPoint.Initial = PitchInput.Value*(2*System.Math.PI/360);
    section.SingleZone.Start.Initial = 0;
    section.MultiZone.Start.Initial = 0;
    section.Straight.Start.Initial = 0;
    section.Curved.StartPoint.Initial = 0;
    // Damping is set on both the force model and the trajectory.
    forceModel.SetDamping(DampingInput.Value);
    physics.Damping = DampingInput.Value;
    Sections[0] = section;
    if (physics != null)
      physics.Weight = GravityScaleInput.Value*-9.80665;
    // Any index outside 0–3, such as -1 with nothing selected, leaves PixelScale unchanged.
    switch (UnitsComboBox.SelectedIndex) {
    case 0:
      PixelScale = 100;
      break;
    case 1:
      PixelScale = 1000;
      break;
    case 2:
      PixelScale = 10000;
      break;
    case 3:
      PixelScale = 100000;
      break;
    }
    // Every section's step counts are redone, because PixelScale may just have changed.
    UpdateSampleValues(ref Sections, PixelScale);
  }

  private void UpdateSampleValues(ref System.Collections.Generic.List<Component> sections, double scale) {
    foreach (Component segment in sections) {
      segment.Curved.Radius(scale);
      foreach (TimeSlice first in segment.MultiZone.FirstTrack.Keyframes) {
        // Math.Round rounds halves to even by default: a Time of 0.125 gives 12.5 at scale 100,
        // which becomes 12; at scale 1000 it gives 125.
        first.StepCount = (int)Math.Round(first.Time*scale);
      }
      foreach (TimeSlice second in segment.MultiZone.SecondTrack.Keyframes) {
        second.StepCount = (int)Math.Round(second.Time*scale);
      }
      foreach (TimeSlice third in segment.MultiZone.ThirdTrack.Keyframes) {
        third.StepCount = (int)Math.Round(third.Time*scale);
      }
    }
  }
  /// <summary>
  /// Only sections from start to the end are recomputed, so callers pass the first index whose data
  /// changed. Advance always runs before Build.
  /// </summary>
  internal void RefreshSections(ref System.Collections.Generic.List<Component> sections, int start, double scale) {
    int count = sections.Count;
    int selected = SectionList.SelectedIndex;
    physics.Advance(ref sections, start, scale);
    forceModel.Build(ref sections, start, count, selected, shadowsEnabled, finTypeZeroActive, finTypeOneActive, finTypeTwoActive);
    for (int i = start; i<count; i++) {
      // Assigns into an existing child, so a slot at i+4 must already exist. This is why adding or
      // restoring a section first appends a placeholder visual.
      Preview.Viewport.Children[i+4] = sections[i].Visual;
    }
    // With no selection (-1), both the label update and the list refresh are skipped.
    if (selected<0) return;
    // Labels follow the selected section's kind. A nodeForce section also passes the selected
    // index of each keyframe list; any other kind updates no labels.
    switch (sections[selected].Kind) {
    case Priority.nodePressure:
      UpdateSummaryLabels(selected);
      break;
    case Priority.nodeForce:
      UpdateDetailLabels(selected, FirstPointList.SelectedIndex, MomentList.SelectedIndex, LoadList.SelectedIndex);
      break;
    case Priority.bar:
      UpdateNormalLabels(selected);
      break;
    case Priority.curveBar:
      UpdateLateralLabels(selected);
      break;
    }
    SectionList.Items.Refresh();
  }
  /// <summary>
  /// Visual and data are removed at the same index. Relabelling starts there, so removing index 1
  /// of three renames the old "Section 3" to "Section 2".
  /// </summary>
  private void RemoveSectionAt(int index) {
    Preview.Viewport.Children.RemoveAt(4+index);
    Sections.RemoveAt(index);
    for (int i = index; i<Sections.Count; i++) {
      Sections[i].Label = "Section "+(i+1);
    }
    SectionList.Items.Refresh();
    if (Sections.Count>0) {
      // When the first section goes, its successor takes the input field values, as section 0
      // always does.
      if (index == 0) {
        SyncSectionInputs();
        SectionList.SelectedIndex = 0;
      } else {
        SectionList.SelectedIndex = index-1;
      }
    }
    // With one section or none left, removal is disabled.
    if (Sections.Count<=1) RemoveSectionButton.IsEnabled = false;
    // The new selection is at or before the removed position, so the recompute covers every
    // section whose neighbour changed.
    RefreshSections(ref Sections, SectionList.SelectedIndex, PixelScale);
  }
  /// <summary>
  /// Both history stacks are cleared, because their records hold indices into the list being
  /// replaced.
  /// </summary>
  private void RestoreSnapshot(ElementGroup snapshot) {
    suppressUpdates = true;
    undoStack.Clear();
    redoStack.Clear();
    UndoButton.IsEnabled = false;
    RedoButton.IsEnabled = false;
    // The same snapshot values are also pushed into physics and forceModel directly below, as
    // SyncSectionInputs does from the fields.
    SingleTimeInput.ValueNoEvent = snapshot.SixthPointX;
    MultiTimeInput.ValueNoEvent = snapshot.SeventhPointX;
    MultiLoadInput.ValueNoEvent = snapshot.EighthPointX;
    RollInput.ValueNoEvent = snapshot.Spacing;
    PitchInput.ValueNoEvent = snapshot.Height;
    GravityInput.ValueNoEvent = snapshot.Thickness;
    NormalInput.ValueNoEvent = snapshot.Tilt;
    LateralInput.ValueNoEvent = snapshot.AnchorX;
    DampingInput.ValueNoEvent = snapshot.Gap;

    GravityScaleInput.ValueNoEvent = snapshot.Pitch;
    // A Pitch of 1 gives a Weight of -9.80665.
    physics.Weight = snapshot.Pitch*-9.80665;
    forceModel.SetDamping(snapshot.Gap);
    physics.Damping = snapshot.Gap;
    // Same mapping as in SyncSectionInputs: index 0–3 selects 100 to 100000.
    UnitsComboBox.SelectedIndex = snapshot.Count;
    switch (snapshot.Count) {
    case 0:
      PixelScale = 100;
      break;
    case 1:
      PixelScale = 1000;
      break;
    case 2:
      PixelScale = 10000;
      break;
    case 3:
      PixelScale = 100000;
      break;
    }
    // Trims visuals using the old section count, so this must run before Sections is replaced.
    Preview.RemoveExtraVisuals(Sections.Count);
    // The list box is detached before the swap and reattached to the new list afterwards.
    SectionList.ItemsSource = null;
    Sections = snapshot.Components;
    for (int i = 0; i<Sections.Count; i++) {
      // Each loaded section starts with empty sample lists in all four zones, and RefreshSections
      // refills them.
      Sections[i].SingleZone.Samples = new System.Collections.Generic.List<StepResult>();
      Sections[i].MultiZone.Samples = new System.Collections.Generic.List<StepResult>();
      Sections[i].Straight.Samples = new System.Collections.Generic.List<StepResult>();
      Sections[i].Curved.Samples = new System.Collections.Generic.List<StepResult>();
    }
    SectionList.ItemsSource = Sections;
    // Both panels hold the list object, so they are re-pointed to the loaded one.
    timewarpTransition.Tracks = Sections;
    derivativePanel.elements = Sections;
    // Creates a viewport slot at i+4 for every loaded section before the refresh writes into it.
    Preview.AddPlaceholderVisuals(Sections.Count);
    suppressUpdates = false;
    RefreshSections(ref Sections, 0, PixelScale);
    SectionList.SelectedIndex = 0;
    // Removal is enabled only when more than one section exists.
    if (Sections.Count>1) {
      RemoveSectionButton.IsEnabled = true;
    } else {
      RemoveSectionButton.IsEnabled = false;
    }
    derivativePanel.SetElements(ref Sections);
  }
  /// <summary>
  /// Requires a non-empty undoStack: Stack.Pop throws InvalidOperationException otherwise. The undo
  /// button is disabled when the stack empties.
  /// </summary>
  private void Undo() {
    ElementDescriptor record = undoStack.Pop();
    switch (record.Kind) {
    case EditKind.SectionAdded:
      UndoSectionAdd(ref record);
      break;
    case EditKind.KeyframeAdded:
      UndoKeyframeAdd(ref record);
      break;
    case EditKind.SectionRemoved:
      UndoSectionRemove(ref record);
      break;
    case EditKind.KeyframeRemoved:
      UndoKeyframeRemove(ref record);
      break;
    case EditKind.Curved:
      UndoCurvedEdit(ref record);
      break;
    case EditKind.SingleZone:
      UndoSingleZoneEdit(ref record);
      break;
    case EditKind.Straight:
      UndoStraightEdit(ref record);
      break;
    case EditKind.SectionKind:
      UndoSectionKind(ref record);
      break;
    case EditKind.KeyframeDrag:
      UndoKeyframeDrag(ref record);
      break;
    // Any kind not listed is treated as a plain value edit.
    default:
      UndoValueEdit(ref record);
      break;
    }
    // The handlers take the record by ref, so whatever they leave in it is what redo receives.
    redoStack.Push(record);
    if (!RedoButton.IsEnabled) RedoButton.IsEnabled = true;
    if (undoStack.Count == 0) UndoButton.IsEnabled = false;
  }
  /// <summary>
  /// record.Id is the index at which the section was added. RemoveSectionAt also handles its
  /// visual, relabelling and selection.
  /// </summary>
  private void UndoSectionAdd(ref ElementDescriptor record) {
    RemoveSectionAt(record.Id);
  }
  private void UndoSectionRemove(ref ElementDescriptor record) {
    // record.Material is the removed section, reinserted at its old index. Sections after it are
    // renumbered from there.
    Sections.Insert(record.Id, record.Material);
    for (int i = record.Id; i<Sections.Count; i++) {
      Sections[i].Label = "Section "+(i+1);
    }
    SectionList.Items.Refresh();
    // The placeholder is appended at the end, but RefreshSections rewrites every slot from
    // record.Id onward, so each visual ends up at its own i+4.
    Preview.Viewport.Children.Add(new System.Windows.Media.Media3D.ModelVisual3D());
    RebuildSectionAt(record.Id, ref Sections);
    RefreshSections(ref Sections, record.Id, PixelScale);
    // Keeps Tag holding the selection from before the jump to the restored section.
    if ((int)SectionList.Tag != SectionList.SelectedIndex) {
      SectionList.Tag = SectionList.SelectedIndex;
    }
    SectionList.SelectedIndex = record.Id;
    RemoveSectionButton.IsEnabled = true;
  }
  /// <summary>
  /// A section put back by undo may have been removed under another steps-per-second unit, so its
  /// keyframe step counts and curve follow the current PixelScale; back at index 0 it takes the
  /// starting values from the input fields, as a section inserted there does.
  /// </summary>
  private void RebuildSectionAt(int index, ref System.Collections.Generic.List<Component> sections) {
    if (index == 0) {
      SyncSectionInputs();
      return;
    }
    // A one-item list lets UpdateSampleValues rescale just the restored section.
    System.Collections.Generic.List<Component> restored = new System.Collections.Generic.List<Component> { sections[index] };
    UpdateSampleValues(ref restored, PixelScale);
  }
  /// <summary>
  /// SecondaryKind picks the track; GroupId is the index of the keyframe that was added.
  /// </summary>
  private void UndoKeyframeAdd(ref ElementDescriptor record) {
    switch (record.SecondaryKind) {
    case EditKind.First:
      Sections[record.Id].MultiZone.FirstTrack.Keyframes.RemoveAt(record.GroupId);
      FirstPointList.Items.Refresh();
      // Selects the keyframe before the removed one: undoing an add at 3 selects 2, and an add at
      // 0 selects 0.
      FirstPointList.SelectedIndex = record.GroupId>0 ? record.GroupId-1 : 0;
      // With only one keyframe left, the remove button is disabled, as the code does for each track.
      if (FirstPointList.Items.Count == 1) RemoveForceButton.IsEnabled = false;
      break;
    case EditKind.Second:
      Sections[record.Id].MultiZone.SecondTrack.Keyframes.RemoveAt(record.GroupId);
      MomentList.Items.Refresh();
      MomentList.SelectedIndex = record.GroupId>0 ? record.GroupId-1 : 0;
      if (MomentList.Items.Count == 1) RemoveMomentButton.IsEnabled = false;
      break;
    case EditKind.Third:
      Sections[record.Id].MultiZone.ThirdTrack.Keyframes.RemoveAt(record.GroupId);
      LoadList.Items.Refresh();
      LoadList.SelectedIndex = record.GroupId>0 ? record.GroupId-1 : 0;
      if (LoadList.Items.Count == 1) RemoveLoadButton.IsEnabled = false;
      break;
    }
    // Recomputes from the owning section onward, including for an unmatched SecondaryKind.
    RefreshSections(ref Sections, record.Id, PixelScale);
  }
  /// <summary>
  /// Undoing a keyframe removal reinserts the recorded keyframe at its old position. The remove button
  /// is re-enabled only when the matching lock or auto box is unchecked, so a checked box keeps it
  /// disabled.
  /// </summary>
  private void UndoKeyframeRemove(ref ElementDescriptor record) {
    switch (record.SecondaryKind) {
    case EditKind.First:
      // record.Section is the removed keyframe, reinserted at its old index.
      Sections[record.Id].MultiZone.FirstTrack.Keyframes.Insert(record.GroupId, record.Section);
      FirstPointList.SelectedIndex = record.GroupId;
      if (!RemoveForceButton.IsEnabled && !FirstLockCheck.IsChecked.Value) RemoveForceButton.IsEnabled = true;
      FirstPointList.Items.Refresh();
      break;
    case EditKind.Second:
      Sections[record.Id].MultiZone.SecondTrack.Keyframes.Insert(record.GroupId, record.Section);
      MomentList.SelectedIndex = record.GroupId;
      if (!RemoveMomentButton.IsEnabled && !MomentAutoCheck.IsChecked.Value) RemoveMomentButton.IsEnabled = true;
      MomentList.Items.Refresh();
      break;
    case EditKind.Third:
      Sections[record.Id].MultiZone.ThirdTrack.Keyframes.Insert(record.GroupId, record.Section);
      LoadList.SelectedIndex = record.GroupId;
      if (!RemoveLoadButton.IsEnabled && !LoadAutoCheck.IsChecked.Value) RemoveLoadButton.IsEnabled = true;
      LoadList.Items.Refresh();
      break;
    }
    // Recomputes from the owning section onward.
    RefreshSections(ref Sections, record.Id, PixelScale);
  }
  private void NoOpUndo(ref ElementDescriptor record) {
  }
}
}
