using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using newton2;
namespace newton2 {
    public sealed partial class Window1 : System.Windows.Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        /// <summary>
        /// These references are filled in when InitializeComponent loads the XAML. Until then they
        /// are null.
        /// </summary>
        internal Window1 MainWindow;
        internal System.Windows.Controls.Grid RootGrid;
        internal System.Windows.Controls.Border ViewBorder;
        internal System.Windows.Controls.Grid ViewGrid;
        internal System.Windows.Controls.Button NewButton;
        internal System.Windows.Controls.Grid ToolbarGrid;
        internal PreviewPort Preview;
        internal System.Windows.Controls.Button RedoButton;
        internal System.Windows.Controls.Button UndoButton;
        internal System.Windows.Controls.Button OptionsButton;
        internal System.Windows.Controls.Primitives.ToggleButton DerivativePanelToggle;
        internal System.Windows.Controls.Primitives.ToggleButton ConversionPanelToggle;
        internal System.Windows.Controls.Primitives.ToggleButton ViewToggleTop;
        internal System.Windows.Controls.Primitives.ToggleButton ViewToggleFront;
        internal System.Windows.Controls.Primitives.ToggleButton ViewToggleSide;
        internal System.Windows.Controls.Slider ZoomSlider;
        internal System.Windows.Controls.Canvas OverlayCanvas;
        internal System.Windows.Controls.Expander RenderOptionsExpander;
        internal System.Windows.Controls.CheckBox ShadowsCheckBox;
        internal System.Windows.Controls.CheckBox FinsCheckBox;
        internal System.Windows.Controls.RadioButton FinTypeNoneRadio;
        internal System.Windows.Controls.RadioButton FinTypeOneRadio;
        internal System.Windows.Controls.RadioButton FinTypeTwoRadio;
        internal System.Windows.Controls.CheckBox PositionCheckBox;
        internal System.Windows.Controls.CheckBox AntiAliasCheckBox;
        internal System.Windows.Controls.Grid ParameterGrid;
        internal System.Windows.Controls.GroupBox SectionGroup;
        internal System.Windows.Controls.ListBox SectionList;
        internal System.Windows.Controls.Button AddSectionButton;
        internal System.Windows.Controls.Button RemoveSectionButton;
        internal System.Windows.Controls.Button OpenButton;
        internal System.Windows.Controls.Button SaveButton;
        internal System.Windows.Controls.Button ExportButton;
        internal System.Windows.Controls.GroupBox ParametersGroup;
        internal System.Windows.Controls.Expander ParametersExpander;
        internal System.Windows.Controls.StackPanel GravityPanel;
        internal NumericUpDownMini LateralInput;
        internal NumericUpDownMini RollInput;
        internal NumericUpDownMini PitchInput;
        internal NumericUpDownMini GravityInput;
        internal NumericUpDownMini NormalInput;
        internal NumericUpDownMini SingleTimeInput;
        internal NumericUpDownMini MultiTimeInput;
        internal NumericUpDownMini MultiLoadInput;
        internal System.Windows.Controls.StackPanel SingleValuesPanel;
        internal System.Windows.Controls.Label TimeValueLabel;
        internal System.Windows.Controls.Label TimeUnitLabel;
        internal System.Windows.Controls.Label RollValueLabel;
        internal System.Windows.Controls.Label RollUnitLabel;
        internal System.Windows.Controls.Label NormalValueLabel;
        internal System.Windows.Controls.Label NormalUnitLabel;
        internal System.Windows.Controls.Label LateralValueLabel;
        internal System.Windows.Controls.Label LateralUnitLabel;
        internal System.Windows.Controls.Expander MultiExpander;
        internal System.Windows.Controls.StackPanel MultiPanel;
        internal System.Windows.Controls.Label TimeGroupLabel;
        internal System.Windows.Controls.Label RollGroupLabel;
        internal System.Windows.Controls.Label NormalGroupLabel;
        internal System.Windows.Controls.StackPanel StraightPanel;
        internal NumericUpDownMini DampingInput;
        internal NumericUpDownMini GravityScaleInput;
        internal System.Windows.Controls.ComboBox UnitsComboBox;
        internal System.Windows.Controls.TabControl MainTabs;
        internal System.Windows.Controls.TabItem SingleTab;
        internal System.Windows.Controls.Grid SectionTabGrid;
        internal System.Windows.Controls.Slider TimeSlider;
        internal System.Windows.Controls.Label TimeSliderLabel;
        internal NumericUpDown TimeInput;
        internal System.Windows.Controls.Label UnitLabel;
        internal System.Windows.Controls.ComboBox TimeUnitCombo;
        internal System.Windows.Controls.Grid TimeGrid;
        internal System.Windows.Controls.ColumnDefinition LabelColumn;
        internal System.Windows.Controls.ColumnDefinition ValueColumn;
        internal System.Windows.Controls.ColumnDefinition UnitColumn;
        internal System.Windows.Controls.GroupBox RollGroup;
        internal System.Windows.Controls.Slider RollSlider;
        internal NumericUpDownMini RollInputMini;
        internal System.Windows.Controls.Label RollLabel;
        internal System.Windows.Controls.ComboBox RollUnitCombo;
        internal System.Windows.Controls.ComboBoxItem RollUnitItem;
        internal System.Windows.Controls.TextBlock RollUnitText;
        internal System.Windows.Controls.GroupBox LateralGroup;
        internal System.Windows.Controls.Slider LateralSlider;
        internal NumericUpDownMini LateralInputMini;
        internal System.Windows.Controls.Label LateralLabel;
        internal System.Windows.Controls.ComboBox LateralUnitCombo;
        internal System.Windows.Controls.ComboBoxItem LateralUnitItem;
        internal System.Windows.Controls.GroupBox NormalGroup;
        internal System.Windows.Controls.Slider NormalSlider;
        internal NumericUpDownMini NormalInputMini;
        internal System.Windows.Controls.Label NormalLabel;
        internal System.Windows.Controls.ComboBox NormalUnitCombo;
        internal System.Windows.Controls.ComboBoxItem NormalUnitItem;
        internal System.Windows.Controls.TextBlock NormalUnitText;
        internal System.Windows.Controls.TextBlock NormalHintText;
        internal System.Windows.Controls.TabItem MultiTab;
        internal System.Windows.Controls.Grid MultiGrid;
        internal System.Windows.Controls.Slider FirstPointSlider;
        internal System.Windows.Controls.Label MultiTimeLabel;
        internal NumericUpDown FirstPointNumeric;
        internal System.Windows.Controls.Label MultiUnitLabel;
        internal System.Windows.Controls.ComboBox CurveTypeCombo;
        internal System.Windows.Controls.Border MultiBorder;
        internal System.Windows.Controls.Grid MultiLayoutGrid;
        internal System.Windows.Controls.ColumnDefinition MultiLabelColumn;
        internal System.Windows.Controls.ColumnDefinition MultiValueColumn;
        internal System.Windows.Controls.ColumnDefinition MultiUnitColumn;
        internal System.Windows.Controls.GroupBox MultiRollGroup;
        internal NumericUpDownMini MultiRollInput;
        internal System.Windows.Controls.Slider MultiRollSlider;
        internal System.Windows.Controls.Label MultiRollLabel;
        internal System.Windows.Controls.ComboBox MultiRollUnitCombo;
        internal System.Windows.Controls.ComboBoxItem MultiRollUnitItem;
        internal System.Windows.Controls.GroupBox MultiNormalGroup;
        internal NumericUpDownMini MultiNormalInput;
        internal System.Windows.Controls.Slider MultiNormalSlider;
        internal System.Windows.Controls.Label MultiNormalLabel;
        internal System.Windows.Controls.ComboBox MultiNormalUnitCombo;
        internal System.Windows.Controls.ComboBoxItem MultiNormalUnitItem;
        internal System.Windows.Controls.GroupBox MultiLateralGroup;
        internal NumericUpDownMini MultiLateralInput;
        internal System.Windows.Controls.Slider MultiLateralSlider;
        internal System.Windows.Controls.Label MultiLateralLabel;
        internal System.Windows.Controls.ComboBox MultiLateralUnitCombo;
        internal System.Windows.Controls.ComboBoxItem MultiLateralUnitItem;
        internal System.Windows.Controls.TextBlock MultiRollUnitText;
        internal System.Windows.Controls.TextBlock MultiNormalUnitText;
        internal System.Windows.Controls.TextBlock MultiLateralUnitText;
        internal System.Windows.Controls.Grid ElementsGrid;
        internal System.Windows.Controls.ScrollViewer ElementsScroll;
        internal System.Windows.Controls.StackPanel ElementsPanel;
        internal System.Windows.Controls.ListBox FirstPointList;
        internal System.Windows.Controls.ListBox MomentList;
        internal System.Windows.Controls.ListBox LoadList;
        internal System.Windows.Controls.Grid ElementButtonsGrid;
        internal System.Windows.Controls.StackPanel ForceButtonsPanel;
        internal System.Windows.Controls.Button RemoveForceButton;
        internal System.Windows.Controls.Button RemoveMomentButton;
        internal System.Windows.Controls.Button RemoveLoadButton;
        internal System.Windows.Controls.StackPanel LabelsPanel;
        internal System.Windows.Controls.Label ForceCountLabel;
        internal System.Windows.Controls.Label MomentCountLabel;
        internal System.Windows.Controls.Label LoadCountLabel;
        internal System.Windows.Controls.Grid ButtonsGrid;
        internal System.Windows.Controls.StackPanel DeleteButtonsPanel;
        internal System.Windows.Controls.Button AddForceButton;
        internal System.Windows.Controls.Button AddMomentButton;
        internal System.Windows.Controls.Button AddLoadButton;
        internal System.Windows.Controls.StackPanel OptionsPanel;
        internal System.Windows.Controls.CheckBox FirstLockCheck;
        internal System.Windows.Controls.CheckBox MomentAutoCheck;
        internal System.Windows.Controls.CheckBox LoadAutoCheck;
        internal System.Windows.Controls.TabItem StraightTab;
        internal System.Windows.Controls.Grid StraightGrid;
        internal System.Windows.Controls.Slider StraightLengthSlider;
        internal System.Windows.Controls.Label StraightLengthLabel;
        internal NumericUpDown StraightLengthInput;
        internal System.Windows.Controls.Label StraightRollLabel;
        internal System.Windows.Controls.RadioButton StraightRadioA;
        internal System.Windows.Controls.RadioButton StraightRadioB;
        internal NumericUpDownMini StraightLeftInput;
        internal NumericUpDownMini StraightRollInput;
        internal System.Windows.Controls.Slider StraightRollSlider;
        internal System.Windows.Controls.ComboBox StraightTypeCombo;
        internal System.Windows.Controls.ComboBoxItem StraightUnitItem;
        internal System.Windows.Controls.TextBlock StraightUnitText;
        internal System.Windows.Controls.TabItem CurvedTab;
        internal System.Windows.Controls.Grid CurvedGrid;
        internal System.Windows.Controls.Slider CurveAngleSlider;
        internal System.Windows.Controls.Label CurvedAngleLabel;
        internal NumericUpDown CurveAngleNumeric;
        internal System.Windows.Controls.Label CurvedInputLabel;
        internal System.Windows.Controls.RadioButton CurvedRadioA;
        internal System.Windows.Controls.RadioButton CurvedRadioB;
        internal NumericUpDownMini CurveSpeedMini;
        internal System.Windows.Controls.Grid CurvedRadiusGrid;
        internal System.Windows.Controls.Slider CurveLeadInSlider;
        internal System.Windows.Controls.Label CurvedInputAngleLabel;
        internal NumericUpDown CurveLeadInNumeric;
        internal System.Windows.Controls.Label CurvedOutputLabel;
        internal System.Windows.Controls.Slider CurveLeadOutSlider;
        internal NumericUpDown CurveLeadOutNumeric;
        internal System.Windows.Controls.ComboBox CurveLeadInTypeCombo;
        internal System.Windows.Controls.ComboBox CurveLeadOutTypeCombo;
        internal System.Windows.Controls.Grid CurvedRadiusPanel;
        internal System.Windows.Controls.Slider CurveRadiusSlider;
        internal System.Windows.Controls.Label CurvedRadiusLabel;
        internal NumericUpDown CurveRadiusNumeric;
        internal NumericUpDown CurveDirectionNumeric;
        internal System.Windows.Controls.Slider CurveDirectionSlider;
        internal System.Windows.Controls.Grid CurvedRollGrid;
        internal System.Windows.Controls.TextBlock CurvedRollText;
        internal NumericUpDownMini CurveRollMini;
        internal System.Windows.Controls.Slider CurveRollSlider;
        internal System.Windows.Controls.ComboBox CurveRollTypeCombo;
        internal System.Windows.Controls.ComboBoxItem CurvedRollUnitItem;
        internal System.Windows.Controls.Label CurvedRollLabel;
        internal System.Windows.Controls.Label CurvedUnitLabelA;
        internal System.Windows.Controls.Label CurvedUnitLabelB;
        internal System.Windows.Controls.TextBlock CurvedUnitTextA;
        internal System.Windows.Controls.TextBlock CurvedUnitTextB;

        /// <summary>
        /// Set on the first InitializeComponent call, so that later calls do not load the XAML a
        /// second time.
        /// </summary>
        private bool componentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (componentLoaded) {
                return;
            }
            componentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/newton2;component/window1.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Puts back the "before" side of a single value edit. GroupId above -1 is a keyframe index
        /// into the multi zone tracks; -1 means the section's single zone.
        /// </summary>
        private void UndoValueEdit(ref ElementDescriptor record)
        {
            // The flag stays raised for every control and model write below and is cleared just
            // before RefreshSections. There is no finally block, so an exception in between leaves
            // it raised.
            suppressUpdates = true;
            SectionList.SelectedIndex = record.Id;
            switch(record.Kind)
            {
                case EditKind.First:
                    if(record.GroupId > -1)
                    {
                        // Radians are stored and degrees are shown. Dividing by pi/180 converts,
                        // e.g. 1.5708 rad / 0.0174533 = 90°.
                        MultiRollInput.ValueNoEvent = record.PrimaryPair.Before.Value / 0.017453292519943295D;
                        // The box is set first and the slider copies it. A WPF slider clamps to
                        // its own Minimum and Maximum, so the slider may end up showing less than
                        // the box.
                        MultiRollSlider.Value = MultiRollInput.Value;
                        // The combo items must follow the order of the stored Kind values, because
                        // the enum value is used directly as the index.
                        MultiRollUnitCombo.SelectedIndex = (int)record.PrimaryPair.Before.Kind;
                        Sections[record.Id].MultiZone.FirstTrack.Keyframes[record.GroupId].Key = record.PrimaryPair.Before;
                    }
                    else
                    {
                        RollInputMini.ValueNoEvent = record.PrimaryPair.Before.Value / 0.017453292519943295D;
                        RollSlider.Value = RollInputMini.Value;
                        RollUnitCombo.SelectedIndex = (int)record.PrimaryPair.Before.Kind;
                        Sections[record.Id].SingleZone.Roll = record.PrimaryPair.Before;
                    }
                    break;
                case EditKind.Second:
                    if(record.GroupId > -1)
                    {
                        // The two negations cancel, so this is the value in m/s² divided by
                        // standard gravity, e.g. 19.6133 / 9.80665 = 2 g.
                        MultiLateralInput.ValueNoEvent = -record.PrimaryPair.Before.Value / -9.80665D;
                        MultiLateralSlider.Value = MultiLateralInput.Value;
                        MultiLateralUnitCombo.SelectedIndex = (int)record.PrimaryPair.Before.Kind;
                        Sections[record.Id].MultiZone.SecondTrack.Keyframes[record.GroupId].Key = record.PrimaryPair.Before;
                    }
                    else
                    {
                        NormalInputMini.ValueNoEvent = -record.PrimaryPair.Before.Value / -9.80665D;
                        NormalSlider.Value = NormalInputMini.Value;
                        NormalUnitCombo.SelectedIndex = (int)record.PrimaryPair.Before.Kind;
                        Sections[record.Id].SingleZone.Normal = record.PrimaryPair.Before;
                    }
                    break;
                case EditKind.Third:
                    if(record.GroupId > -1)
                    {
                        MultiNormalInput.ValueNoEvent = -record.PrimaryPair.Before.Value / -9.80665D;
                        MultiNormalSlider.Value = MultiNormalInput.Value;
                        MultiNormalUnitCombo.SelectedIndex = (int)record.PrimaryPair.Before.Kind;
                        Sections[record.Id].MultiZone.ThirdTrack.Keyframes[record.GroupId].Key = record.PrimaryPair.Before;
                    }
                    else
                    {
                        LateralInputMini.ValueNoEvent = -record.PrimaryPair.Before.Value / -9.80665D;
                        LateralSlider.Value = LateralInputMini.Value;
                        LateralUnitCombo.SelectedIndex = (int)record.PrimaryPair.Before.Kind;
                        Sections[record.Id].SingleZone.Lateral = record.PrimaryPair.Before;
                    }
                    break;
                case EditKind.Element:
                    if(record.GroupId > -1)
                    {
                        // Tag must hold a boxed int. Any other content makes this unboxing cast
                        // throw, and a value outside 0 to 2 leaves the numeric box unchanged.
                        int selectedTrack = (int)FirstPointSlider.Tag;
                        switch(selectedTrack)
                        {
                            case 0:
                                FirstPointNumeric.ValueNoEvent = record.PrimaryPair.Before.Value;
                            break;
                            case 1:
                                FirstPointNumeric.ValueNoEvent = record.SecondaryPair.Before.Value;
                            break;
                            case 2:
                                FirstPointNumeric.ValueNoEvent = record.TertiaryPair.Before.Value;
                            break;
                        }

                        // The slider follows whichever of the three times the Tag selected, but
                        // all three tracks are written back below.
                        FirstPointSlider.Value = FirstPointNumeric.Value;
                        // The first track uses GroupId, while the second and third tracks take
                        // their keyframe indices from SizeX and SizeY.
                        Sections[record.Id].MultiZone.FirstTrack.Keyframes[record.GroupId].Time = record.PrimaryPair.Before.Value;
                        // StepCount is the time scaled by PixelScale and truncated, e.g. 1.999 ×
                        // 100 = 199.9 gives 199. The drag paths round instead and would give 200.
                        Sections[record.Id].MultiZone.FirstTrack.Keyframes[record.GroupId].StepCount = (int)(record.PrimaryPair.Before.Value * PixelScale);
                        Sections[record.Id].MultiZone.SecondTrack.Keyframes[record.SizeX].Time = record.SecondaryPair.Before.Value;
                        Sections[record.Id].MultiZone.SecondTrack.Keyframes[record.SizeX].StepCount = (int)(record.SecondaryPair.Before.Value * PixelScale);
                        Sections[record.Id].MultiZone.ThirdTrack.Keyframes[record.SizeY].Time = record.TertiaryPair.Before.Value;
                        Sections[record.Id].MultiZone.ThirdTrack.Keyframes[record.SizeY].StepCount = (int)(record.TertiaryPair.Before.Value * PixelScale);
                        // The kind of the primary pair also carries the curve mode. It is written
                        // both to the combo and, cast to Toggle, to the zone.
                        CurveTypeCombo.SelectedIndex = (int)record.PrimaryPair.Before.Kind;
                        Sections[record.Id].MultiZone.Mode = (Toggle)(record.PrimaryPair.Before.Kind);
                        // The items are rebuilt explicitly because the keyframes were changed in
                        // place, and the lists would otherwise keep their old text.
                        FirstPointList.Items.Refresh();
                        MomentList.Items.Refresh();
                        LoadList.Items.Refresh();
                    }
                    else
                    {
                        TimeInput.ValueNoEvent = record.PrimaryPair.Before.Value;
                        TimeSlider.Value = TimeInput.Value;
                        TimeUnitCombo.SelectedIndex = (int)record.PrimaryPair.Before.Kind;
                        Sections[record.Id].SingleZone.Time = record.PrimaryPair.Before.Value;
                        Sections[record.Id].SingleZone.Mode = (Toggle)(record.PrimaryPair.Before.Kind);
                    }
                    break;
            }
            suppressUpdates = false;
            // Runs after the flag is cleared and redraws from the edited section onward.
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        /// <summary>
        /// Captures a before/after snapshot of a section's single zone. Stored values come from the
        /// model and new values from the controls.
        /// </summary>
        private SingleZoneState BuildSingleZoneState(ref System.Collections.Generic.List<Component> segments, int index)
        {
            double storedTime = segments[index].SingleZone.Time;
            double inputTime = TimeInput.Value;
            // A clone, so that later changes to the section do not alter the snapshot.
            Material oldRoll = segments[index].SingleZone.Roll.Clone();
            // The "new" materials start as copies of the old ones, so before and after are equal
            // until the caller overwrites the new side.
            Material newRoll = oldRoll.Clone();
            Material oldNormal = segments[index].SingleZone.Normal.Clone();
            Material newNormal = oldNormal.Clone();
            Material oldLateral = segments[index].SingleZone.Lateral.Clone();
            Material newLateral = oldLateral.Clone();
            // Depends on the TimeUnitCombo items matching the Toggle order.
            Toggle selectedMode = (Toggle)(TimeUnitCombo.SelectedIndex);
            Toggle storedMode = segments[index].SingleZone.Mode;
            return new SingleZoneState(storedTime, inputTime, oldRoll, newRoll, oldNormal, newNormal, oldLateral, newLateral, selectedMode, storedMode);
        }
        /// <summary>
        /// Snapshot for a straight section. The old length is Ratio times Length, e.g. 0.5 × 40 =
        /// 20.
        /// </summary>
        private StraightState BuildStraightState(ref System.Collections.Generic.List<Component> segments, int index)
        {
            double oldLength = segments[index].Straight.Ratio * segments[index].Straight.Length;
            double newLength = StraightLengthInput.Value;
            double oldSpeed = segments[index].Straight.Scale.Final;
            double newSpeed = StraightLeftInput.Value;
            bool oldFixed = segments[index].Straight.IsReady;
            // IsChecked is a nullable bool, and .Value throws if the radio is ever left
            // indeterminate.
            bool newFixed = StraightRadioA.IsChecked.Value;
            Material roll = segments[index].Straight.Roll.Clone();
            // One roll clone fills both roll slots, so before and after start equal.
            return new StraightState(oldLength, newLength, oldSpeed, newSpeed, oldFixed, newFixed, roll, roll);
        }
        /// <summary>
        /// Snapshot for a curved section. The old angles are converted from radians to degrees so
        /// that they compare with the numeric boxes, which hold degrees.
        /// </summary>
        private CurvedState BuildCurvedState(ref System.Collections.Generic.List<Component> segments, int index)
        {
            double oldAngle = segments[index].Curved.TotalAngle() / 0.017453292519943295D;
            double newAngle = CurveAngleNumeric.Value;
            double oldLeadIn = segments[index].Curved.StartAngle() / 0.017453292519943295D;
            double newLeadIn = CurveLeadInNumeric.Value;
            double oldLeadOut = segments[index].Curved.EndAngle() / 0.017453292519943295D;
            double newLeadOut = CurveLeadOutNumeric.Value;
            double oldRadius = segments[index].Curved.Resolution();
            double newRadius = CurveRadiusNumeric.Value;
            // Direction is shown as the negated Stiffness in degrees, e.g. a Stiffness of -0.5236
            // rad gives 30.
            double oldDirection = -segments[index].Curved.Stiffness / 0.017453292519943295D;
            double newDirection = CurveDirectionNumeric.Value;
            double oldSpeed = segments[index].Curved.ScalePoint.Final;
            double newSpeed = CurveSpeedMini.Value;
            bool oldFixed = segments[index].Curved.IsReady;
            bool newFixed = CurvedRadioA.IsChecked.Value;
            ItemKind oldLeadInType = segments[index].Curved.SecondaryMaterial.Kind;
            // The combo index is cast straight to ItemKind, so the items must follow the enum
            // order.
            ItemKind newLeadInType = (ItemKind)(CurveLeadInTypeCombo.SelectedIndex);
            ItemKind oldLeadOutType = segments[index].Curved.TertiaryMaterial.Kind;
            ItemKind newLeadOutType = (ItemKind)(CurveLeadOutTypeCombo.SelectedIndex);
            Material roll = segments[index].Curved.Roll.Clone();
            return new CurvedState(oldAngle, newAngle, oldLeadIn, newLeadIn, oldLeadOut, newLeadOut, oldRadius, newRadius, oldDirection, newDirection, oldSpeed, newSpeed, oldFixed, newFixed, oldLeadInType, newLeadInType, oldLeadOutType, newLeadOutType, roll, roll);
        }
        /// <summary>
        /// Fills the "after" side of a curved edit from the sliders. The lead-out is stored
        /// negated, and the undo and redo paths negate it again when they restore the slider. For
        /// example, a slider at 30 is stored as -30 and restored as 30.
        /// </summary>
        private void StoreNewCurveAngles(ref ElementDescriptor record)
        {
            record.CurvedData.Angle.Final = CurveAngleSlider.Value;
            record.CurvedData.LeadIn.Final = CurveLeadInSlider.Value;
            record.CurvedData.LeadOut.Final = -CurveLeadOutSlider.Value;
        }
        /// <summary>
        /// Puts back the times of the two keyframes moved by a drag. Both are restored, because a
        /// drag changes a pair of neighbouring keys together.
        /// </summary>
        private void UndoKeyframeDrag(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            int sectionIndex = record.Id;
            int firstIndex = record.DragData.FirstIndex;
            int secondIndex = record.DragData.SecondIndex;
            double firstValue = record.DragData.FirstTime.Initial;
            double secondValue = record.DragData.SecondTime.Initial;
            // The section is only reselected when it differs, so no selection change is raised
            // when the section is already current.
            if(SectionList.SelectedIndex != sectionIndex)
            {
                SectionList.SelectedIndex = sectionIndex;
            }
            // SecondaryKind, not Kind, names the track here, because Kind already holds
            // KeyframeDrag.
            switch(record.SecondaryKind)
            {
                case EditKind.First:
                    Sections[sectionIndex].MultiZone.FirstTrack.Keyframes[firstIndex].Time = firstValue;
                    Sections[sectionIndex].MultiZone.FirstTrack.Keyframes[secondIndex].Time = secondValue;
                    // Rounded, e.g. 1.235 s × 100 = 123.5 gives 124 steps.
                    Sections[sectionIndex].MultiZone.FirstTrack.Keyframes[firstIndex].StepCount = (int)System.Math.Round(firstValue * PixelScale);
                    Sections[sectionIndex].MultiZone.FirstTrack.Keyframes[secondIndex].StepCount = (int)System.Math.Round(secondValue * PixelScale);
                    // The first of the pair is selected, and the colour handler is then called
                    // directly with null arguments to repaint the selection.
                    FirstPointList.SelectedIndex = firstIndex;
                    SelectFirstTrackColor(null, null);
                    FirstPointList.Items.Refresh();
                    break;
                case EditKind.Second:
                    Sections[sectionIndex].MultiZone.SecondTrack.Keyframes[firstIndex].Time = firstValue;
                    Sections[sectionIndex].MultiZone.SecondTrack.Keyframes[secondIndex].Time = secondValue;
                    Sections[sectionIndex].MultiZone.SecondTrack.Keyframes[firstIndex].StepCount = (int)System.Math.Round(firstValue * PixelScale);
                    Sections[sectionIndex].MultiZone.SecondTrack.Keyframes[secondIndex].StepCount = (int)System.Math.Round(secondValue * PixelScale);
                    MomentList.SelectedIndex = firstIndex;
                    SelectSecondTrackColor(null, null);
                    MomentList.Items.Refresh();
                    break;
                case EditKind.Third:
                    Sections[sectionIndex].MultiZone.ThirdTrack.Keyframes[firstIndex].Time = firstValue;
                    Sections[sectionIndex].MultiZone.ThirdTrack.Keyframes[secondIndex].Time = secondValue;
                    Sections[sectionIndex].MultiZone.ThirdTrack.Keyframes[firstIndex].StepCount = (int)System.Math.Round(firstValue * PixelScale);
                    Sections[sectionIndex].MultiZone.ThirdTrack.Keyframes[secondIndex].StepCount = (int)System.Math.Round(secondValue * PixelScale);
                    LoadList.SelectedIndex = firstIndex;
                    SelectThirdTrackColor(null, null);
                    LoadList.Items.Refresh();
                    break;
            }
            suppressUpdates = false;
            RefreshSections(ref Sections, sectionIndex, PixelScale);
        }
        /// <summary>
        /// The mirror of UndoKeyframeDrag, applying the Final times in place of the Initial ones.
        /// </summary>
        private void RedoKeyframeDrag(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            int sectionIndex = record.Id;
            int firstIndex = record.DragData.FirstIndex;
            int secondIndex = record.DragData.SecondIndex;
            double firstValue = record.DragData.FirstTime.Final;
            double secondValue = record.DragData.SecondTime.Final;
            if(SectionList.SelectedIndex != sectionIndex)
            {
                SectionList.SelectedIndex = sectionIndex;
            }
            switch(record.SecondaryKind)
            {
                case EditKind.First:
                    Sections[sectionIndex].MultiZone.FirstTrack.Keyframes[firstIndex].Time = firstValue;
                    Sections[sectionIndex].MultiZone.FirstTrack.Keyframes[secondIndex].Time = secondValue;
                    Sections[sectionIndex].MultiZone.FirstTrack.Keyframes[firstIndex].StepCount = (int)System.Math.Round(firstValue * PixelScale);
                    Sections[sectionIndex].MultiZone.FirstTrack.Keyframes[secondIndex].StepCount = (int)System.Math.Round(secondValue * PixelScale);
                    FirstPointList.SelectedIndex = firstIndex;
                    SelectFirstTrackColor(null, null);
                    FirstPointList.Items.Refresh();
                    break;
                case EditKind.Second:
                    Sections[sectionIndex].MultiZone.SecondTrack.Keyframes[firstIndex].Time = firstValue;
                    Sections[sectionIndex].MultiZone.SecondTrack.Keyframes[secondIndex].Time = secondValue;
                    Sections[sectionIndex].MultiZone.SecondTrack.Keyframes[firstIndex].StepCount = (int)System.Math.Round(firstValue * PixelScale);
                    Sections[sectionIndex].MultiZone.SecondTrack.Keyframes[secondIndex].StepCount = (int)System.Math.Round(secondValue * PixelScale);
                    MomentList.SelectedIndex = firstIndex;
                    SelectSecondTrackColor(null, null);
                    MomentList.Items.Refresh();
                    break;
                case EditKind.Third:
                    Sections[sectionIndex].MultiZone.ThirdTrack.Keyframes[firstIndex].Time = firstValue;
                    Sections[sectionIndex].MultiZone.ThirdTrack.Keyframes[secondIndex].Time = secondValue;
                    Sections[sectionIndex].MultiZone.ThirdTrack.Keyframes[firstIndex].StepCount = (int)System.Math.Round(firstValue * PixelScale);
                    Sections[sectionIndex].MultiZone.ThirdTrack.Keyframes[secondIndex].StepCount = (int)System.Math.Round(secondValue * PixelScale);
                    LoadList.SelectedIndex = firstIndex;
                    SelectThirdTrackColor(null, null);
                    LoadList.Items.Refresh();
                    break;
            }
            suppressUpdates = false;
            RefreshSections(ref Sections, sectionIndex, PixelScale);
        }
        /// <summary>
        /// Restores every single-zone value together. Here the slider is set first and the box
        /// copies the slider, so the box shows any value the slider clamped.
        /// </summary>
        private void UndoSingleZoneEdit(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            if(SectionList.SelectedIndex != record.Id)
            {
                SectionList.SelectedIndex = record.Id;
            }
            TimeSlider.Value = record.SingleZoneData.Time.Initial;
            TimeInput.ValueNoEvent = TimeSlider.Value;
            // Modes.Primary holds the mode from before the edit, and Secondary the mode after it.
            TimeUnitCombo.SelectedIndex = (int)record.SingleZoneData.Modes.Primary;
            RollSlider.Value = record.SingleZoneData.Roll.Before.Value / 0.017453292519943295D;
            RollInputMini.ValueNoEvent = RollSlider.Value;
            RollUnitCombo.SelectedIndex = (int)record.SingleZoneData.Roll.Before.Kind;
            // The zone gets a clone so that later edits cannot reach back into the history record.
            Sections[record.Id].SingleZone.Roll = record.SingleZoneData.Roll.Before.Clone();
            NormalSlider.Value = -record.SingleZoneData.Normal.Before.Value / -9.80665D;
            NormalInputMini.ValueNoEvent = NormalSlider.Value;
            NormalUnitCombo.SelectedIndex = (int)record.SingleZoneData.Normal.Before.Kind;
            Sections[record.Id].SingleZone.Normal = record.SingleZoneData.Normal.Before.Clone();
            LateralSlider.Value = -record.SingleZoneData.Lateral.Before.Value / -9.80665D;
            LateralInputMini.ValueNoEvent = LateralSlider.Value;
            LateralUnitCombo.SelectedIndex = (int)record.SingleZoneData.Lateral.Before.Kind;
            Sections[record.Id].SingleZone.Lateral = record.SingleZoneData.Lateral.Before.Clone();
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        /// <summary>
        /// Mirror of UndoSingleZoneEdit using the After values, Modes.Secondary and Time.Final.
        /// </summary>
        private void RedoSingleZoneEdit(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            if(SectionList.SelectedIndex != record.Id)
            {
                SectionList.SelectedIndex = record.Id;
            }
            TimeSlider.Value = record.SingleZoneData.Time.Final;
            TimeInput.ValueNoEvent = TimeSlider.Value;
            TimeUnitCombo.SelectedIndex = (int)record.SingleZoneData.Modes.Secondary;
            RollSlider.Value = record.SingleZoneData.Roll.After.Value / 0.017453292519943295D;
            RollInputMini.ValueNoEvent = RollSlider.Value;
            RollUnitCombo.SelectedIndex = (int)record.SingleZoneData.Roll.After.Kind;
            Sections[record.Id].SingleZone.Roll = record.SingleZoneData.Roll.After.Clone();
            NormalSlider.Value = -record.SingleZoneData.Normal.After.Value / -9.80665D;
            NormalInputMini.ValueNoEvent = NormalSlider.Value;
            NormalUnitCombo.SelectedIndex = (int)record.SingleZoneData.Normal.After.Kind;
            Sections[record.Id].SingleZone.Normal = record.SingleZoneData.Normal.After.Clone();
            LateralSlider.Value = -record.SingleZoneData.Lateral.After.Value / -9.80665D;
            LateralInputMini.ValueNoEvent = LateralSlider.Value;
            LateralUnitCombo.SelectedIndex = (int)record.SingleZoneData.Lateral.After.Kind;
            Sections[record.Id].SingleZone.Lateral = record.SingleZoneData.Lateral.After.Clone();
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        /// <summary>
        /// Restores a straight section. The length goes only through the slider, while roll, speed
        /// and the fixed flag are also written to the model here.
        /// </summary>
        private void UndoStraightEdit(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            if(SectionList.SelectedIndex != record.Id)
            {
                SectionList.SelectedIndex = record.Id;
            }
            StraightLengthSlider.Value = record.StraightData.Length.Initial;
            StraightRollSlider.Value = record.StraightData.Roll.Before.Value / 0.017453292519943295D;
            Sections[record.Id].Straight.Roll = record.StraightData.Roll.Before.Clone();
            StraightTypeCombo.SelectedIndex = (int)record.StraightData.Roll.Before.Kind;
            // Assigned through Value rather than ValueNoEvent, so this box raises its normal
            // change event while the flag is raised.
            StraightLeftInput.Value = record.StraightData.Speed.Initial;
            Sections[record.Id].Straight.Scale.Final = StraightLeftInput.Value;
            // StartFixed is the fixed state from before the edit. When it is set, the speed box is
            // locked, because the speed is not user-set in that mode.
            if(record.StraightData.Fixed.StartFixed)
            {
                StraightRadioA.IsChecked = true;
                StraightLeftInput.IsEnabled = false;
            }
            else
            {
                StraightRadioB.IsChecked = true;
                StraightLeftInput.IsEnabled = true;
            }
            Sections[record.Id].Straight.IsReady = record.StraightData.Fixed.StartFixed;
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        /// <summary>
        /// Mirror of UndoStraightEdit using the Final and After values and EndFixed.
        /// </summary>
        private void RedoStraightEdit(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            if(SectionList.SelectedIndex != record.Id)
            {
                SectionList.SelectedIndex = record.Id;
            }
            StraightLengthSlider.Value = record.StraightData.Length.Final;
            StraightRollSlider.Value = record.StraightData.Roll.After.Value / 0.017453292519943295D;
            Sections[record.Id].Straight.Roll = record.StraightData.Roll.After.Clone();
            StraightTypeCombo.SelectedIndex = (int)record.StraightData.Roll.After.Kind;
            StraightLeftInput.Value = record.StraightData.Speed.Final;
            Sections[record.Id].Straight.Scale.Final = StraightLeftInput.Value;
            if(record.StraightData.Fixed.EndFixed)
            {
                StraightRadioA.IsChecked = true;
                StraightLeftInput.IsEnabled = false;
            }
            else
            {
                StraightRadioB.IsChecked = true;
                StraightLeftInput.IsEnabled = true;
            }
            Sections[record.Id].Straight.IsReady = record.StraightData.Fixed.EndFixed;
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        /// <summary>
        /// Unlike the other undo paths, the slider writes here happen with suppressUpdates still
        /// clear and only curveRecording lowered. This method assigns no model field for these six
        /// slider values; it only moves the sliders.
        /// </summary>
        private void UndoCurvedEdit(ref ElementDescriptor record)
        {
            if(SectionList.SelectedIndex != record.Id)
            {
                SectionList.SelectedIndex = record.Id;
            }
            curveRecording = false;
            CurveAngleSlider.Value = record.CurvedData.Angle.Initial;
            CurveLeadInSlider.Value = record.CurvedData.LeadIn.Initial;
            // The lead-out is kept negated in the record, so it is negated again for the slider.
            CurveLeadOutSlider.Value = -record.CurvedData.LeadOut.Initial;
            CurveRadiusSlider.Value = record.CurvedData.Radius.Initial;
            CurveRollSlider.Value = record.CurvedData.Roll.Before.Value / 0.017453292519943295D;
            CurveDirectionSlider.Value = record.CurvedData.Direction.Initial;
            // Recording is switched back on before the type, roll, speed and fixed values are
            // written. Those writes are covered by suppressUpdates instead.
            curveRecording = true;
            suppressUpdates = true;
            // The combo and the model are both set, because the combo write happens while updates
            // are suppressed.
            CurveLeadInTypeCombo.SelectedIndex = (int)record.CurvedData.LeadInTypes.Start;
            Sections[record.Id].Curved.SecondaryMaterial.Kind = record.CurvedData.LeadInTypes.Start;
            CurveLeadOutTypeCombo.SelectedIndex = (int)record.CurvedData.LeadOutTypes.Start;
            Sections[record.Id].Curved.TertiaryMaterial.Kind = record.CurvedData.LeadOutTypes.Start;
            CurveRollTypeCombo.SelectedIndex = (int)record.CurvedData.Roll.Before.Kind;
            Sections[record.Id].Curved.Roll = record.CurvedData.Roll.Before.Clone();
            CurveSpeedMini.Value = record.CurvedData.Speed.Initial;
            Sections[record.Id].Curved.ScalePoint.Final = CurveSpeedMini.Value;
            // When the section was fixed before the edit, the speed box is locked.
            if(record.CurvedData.Fixed.StartFixed)
            {
                CurvedRadioA.IsChecked = true;
                CurveSpeedMini.IsEnabled = false;
            }
            else
            {
                CurvedRadioB.IsChecked = true;
                CurveSpeedMini.IsEnabled = true;
            }
            Sections[record.Id].Curved.IsReady = record.CurvedData.Fixed.StartFixed;
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        /// <summary>
        /// Mirror of UndoCurvedEdit using the Final, End and After sides.
        /// </summary>
        private void RedoCurvedEdit(ref ElementDescriptor record)
        {
            if(SectionList.SelectedIndex != record.Id)
            {
                SectionList.SelectedIndex = record.Id;
            }
            curveRecording = false;
            CurveAngleSlider.Value = record.CurvedData.Angle.Final;
            CurveLeadInSlider.Value = record.CurvedData.LeadIn.Final;
            CurveLeadOutSlider.Value = -record.CurvedData.LeadOut.Final;
            CurveRadiusSlider.Value = record.CurvedData.Radius.Final;
            CurveRollSlider.Value = record.CurvedData.Roll.After.Value / 0.017453292519943295D;
            CurveDirectionSlider.Value = record.CurvedData.Direction.Final;
            curveRecording = true;
            suppressUpdates = true;
            CurveLeadInTypeCombo.SelectedIndex = (int)record.CurvedData.LeadInTypes.End;
            Sections[record.Id].Curved.SecondaryMaterial.Kind = record.CurvedData.LeadInTypes.End;
            CurveLeadOutTypeCombo.SelectedIndex = (int)record.CurvedData.LeadOutTypes.End;
            Sections[record.Id].Curved.TertiaryMaterial.Kind = record.CurvedData.LeadOutTypes.End;
            CurveRollTypeCombo.SelectedIndex = (int)record.CurvedData.Roll.After.Kind;
            Sections[record.Id].Curved.Roll = record.CurvedData.Roll.After.Clone();
            CurveSpeedMini.Value = record.CurvedData.Speed.Final;
            Sections[record.Id].Curved.ScalePoint.Final = CurveSpeedMini.Value;
            if(record.CurvedData.Fixed.EndFixed)
            {
                CurvedRadioA.IsChecked = true;
                CurveSpeedMini.IsEnabled = false;
            }
            else
            {
                CurvedRadioB.IsChecked = true;
                CurveSpeedMini.IsEnabled = true;
            }
            Sections[record.Id].Curved.IsReady = record.CurvedData.Fixed.EndFixed;
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        /// <summary>
        /// Mirror of UndoValueEdit, applying the After side of each pair.
        /// </summary>
        private void RedoValueEdit(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            SectionList.SelectedIndex = record.Id;
            switch(record.Kind)
            {
                case EditKind.First:
                    if(record.GroupId > -1)
                    {
                        MultiRollInput.ValueNoEvent = record.PrimaryPair.After.Value / 0.017453292519943295D;
                        MultiRollSlider.Value = MultiRollInput.Value;
                        MultiRollUnitCombo.SelectedIndex = (int)record.PrimaryPair.After.Kind;
                        Sections[record.Id].MultiZone.FirstTrack.Keyframes[record.GroupId].Key = record.PrimaryPair.After;
                    }
                    else
                    {
                        RollInputMini.ValueNoEvent = record.PrimaryPair.After.Value / 0.017453292519943295D;
                        RollSlider.Value = RollInputMini.Value;
                        RollUnitCombo.SelectedIndex = (int)record.PrimaryPair.After.Kind;
                        // The record's material is assigned directly here, not cloned, unlike the
                        // zone-wide undo and redo paths.
                        Sections[record.Id].SingleZone.Roll = record.PrimaryPair.After;
                    }
                    break;
                case EditKind.Second:
                    if(record.GroupId > -1)
                    {
                        MultiLateralInput.ValueNoEvent = -record.PrimaryPair.After.Value / -9.80665D;
                        MultiLateralSlider.Value = MultiLateralInput.Value;
                        MultiLateralUnitCombo.SelectedIndex = (int)record.PrimaryPair.After.Kind;
                        Sections[record.Id].MultiZone.SecondTrack.Keyframes[record.GroupId].Key = record.PrimaryPair.After;
                    }
                    else
                    {
                        NormalInputMini.ValueNoEvent = -record.PrimaryPair.After.Value / -9.80665D;
                        NormalSlider.Value = NormalInputMini.Value;
                        NormalUnitCombo.SelectedIndex = (int)record.PrimaryPair.After.Kind;
                        Sections[record.Id].SingleZone.Normal = record.PrimaryPair.After;
                    }
                    break;
                case EditKind.Third:
                    if(record.GroupId > -1)
                    {
                        MultiNormalInput.ValueNoEvent = -record.PrimaryPair.After.Value / -9.80665D;
                        MultiNormalSlider.Value = MultiNormalInput.Value;
                        MultiNormalUnitCombo.SelectedIndex = (int)record.PrimaryPair.After.Kind;
                        Sections[record.Id].MultiZone.ThirdTrack.Keyframes[record.GroupId].Key = record.PrimaryPair.After;
                    }
                    else
                    {
                        LateralInputMini.ValueNoEvent = -record.PrimaryPair.After.Value / -9.80665D;
                        LateralSlider.Value = LateralInputMini.Value;
                        LateralUnitCombo.SelectedIndex = (int)record.PrimaryPair.After.Kind;
                        Sections[record.Id].SingleZone.Lateral = record.PrimaryPair.After;
                    }
                    break;
                case EditKind.Element:
                    if(record.GroupId > -1)
                    {
                        int selectedTrack = (int)FirstPointSlider.Tag;
                        switch(selectedTrack)
                        {
                            case 0:
                                FirstPointNumeric.ValueNoEvent = record.PrimaryPair.After.Value;
                            break;
                            case 1:
                                FirstPointNumeric.ValueNoEvent = record.SecondaryPair.After.Value;
                            break;
                            case 2:
                                FirstPointNumeric.ValueNoEvent = record.TertiaryPair.After.Value;
                            break;
                        }

                        FirstPointSlider.Value = FirstPointNumeric.Value;
                        Sections[record.Id].MultiZone.FirstTrack.Keyframes[record.GroupId].Time = record.PrimaryPair.After.Value;
                        Sections[record.Id].MultiZone.FirstTrack.Keyframes[record.GroupId].StepCount = (int)(record.PrimaryPair.After.Value * PixelScale);
                        Sections[record.Id].MultiZone.SecondTrack.Keyframes[record.SizeX].Time = record.SecondaryPair.After.Value;
                        Sections[record.Id].MultiZone.SecondTrack.Keyframes[record.SizeX].StepCount = (int)(record.SecondaryPair.After.Value * PixelScale);
                        Sections[record.Id].MultiZone.ThirdTrack.Keyframes[record.SizeY].Time = record.TertiaryPair.After.Value;
                        Sections[record.Id].MultiZone.ThirdTrack.Keyframes[record.SizeY].StepCount = (int)(record.TertiaryPair.After.Value * PixelScale);
                        CurveTypeCombo.SelectedIndex = (int)record.PrimaryPair.After.Kind;
                        Sections[record.Id].MultiZone.Mode = (Toggle)(record.PrimaryPair.After.Kind);
                        FirstPointList.Items.Refresh();
                        MomentList.Items.Refresh();
                        LoadList.Items.Refresh();
                    }
                    else
                    {
                        TimeInput.ValueNoEvent = record.PrimaryPair.After.Value;
                        TimeSlider.Value = TimeInput.Value;
                        TimeUnitCombo.SelectedIndex = (int)record.PrimaryPair.After.Kind;
                        Sections[record.Id].SingleZone.Time = record.PrimaryPair.After.Value;
                        Sections[record.Id].SingleZone.Mode = (Toggle)(record.PrimaryPair.After.Kind);
                    }
                    break;
            }
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        /// <summary>
        /// For a section kind change, Id holds the tab that was selected before and GroupId holds
        /// the tab selected after.
        /// </summary>
        private void UndoSectionKind(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            // Changing the tab while the flag is raised keeps this switch from being treated as a
            // new kind change.
            MainTabs.SelectedIndex = record.Id;
            suppressUpdates = false;
        }
        private void RedoSectionKind(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            MainTabs.SelectedIndex = record.GroupId;
            suppressUpdates = false;
        }
        /// <summary>
        /// Call only while redoStack has entries. The redo button is disabled once it empties.
        /// </summary>
        private void Redo()
        {
            ElementDescriptor record = redoStack.Pop();
            switch(record.Kind)
            {
                // Structural records are redone by the opposite undo handler. Redoing an add
                // repeats the inverse of removing, so each pair of kinds shares one pair of
                // handlers.
                case EditKind.SectionAdded:
                    UndoSectionRemove(ref record);
                    break;
                case EditKind.KeyframeAdded:
                    UndoKeyframeRemove(ref record);
                    break;
                case EditKind.SectionRemoved:
                    UndoSectionAdd(ref record);
                    break;
                case EditKind.KeyframeRemoved:
                    UndoKeyframeAdd(ref record);
                    break;
                case EditKind.Curved:
                    RedoCurvedEdit(ref record);
                    break;
                case EditKind.SingleZone:
                    RedoSingleZoneEdit(ref record);
                    break;
                case EditKind.Straight:
                    RedoStraightEdit(ref record);
                    break;
                case EditKind.SectionKind:
                    RedoSectionKind(ref record);
                    break;
                case EditKind.KeyframeDrag:
                    RedoKeyframeDrag(ref record);
                    break;
                // Any kind not listed, including First, Second, Third and Element, is a single
                // value edit.
                default:
                    RedoValueEdit(ref record);
                    break;
            }
            // The record moves back onto the undo stack, so the same entry can be undone again.
            undoStack.Push(record);
            if(!UndoButton.IsEnabled)
            {
                UndoButton.IsEnabled = true;
            }
            if(redoStack.Count == 0)
            {
                RedoButton.IsEnabled = false;
            }
        }
        /// <summary>
        /// Any fresh change clears the redo history, because the redo entries assume the state from
        /// before this change.
        /// </summary>
        private void RecordChange(ElementDescriptor record)
        {
            undoStack.Push(record);
            UndoButton.IsEnabled = true;
            redoStack.Clear();
            RedoButton.IsEnabled = false;
        }
        /// <summary>
        /// Refreshes the read-outs for a single-zone section. Angles are in degrees reduced by %
        /// 360, which keeps the sign of the input, e.g. -7 rad = -401.07° gives -41.07.
        /// </summary>
        private void UpdateSummaryLabels(int index)
        {
            // Each read-out is a pair of (start, end) values for the section.
            CurvedUnitTextA.Text = string.Format("Speed: ({0}, {1}) m/s · ", System.Math.Round(Sections[index].NinthPoint().Initial, 2), System.Math.Round(Sections[index].NinthPoint().Final, 2));
            CurvedUnitTextA.Text += string.Format("Yaw: ({0}, {1})° · ", System.Math.Round(Sections[index].FirstPoint().Initial / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].FirstPoint().Final / 0.017453292519943295D % 360D, 2));
            CurvedUnitTextA.Text += string.Format("Pitch: ({0}, {1})°", System.Math.Round(Sections[index].SecondPoint().Initial / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].SecondPoint().Final / 0.017453292519943295D % 360D, 2));
            // The final roll is shown negated.
            RollUnitText.Text = string.Format("({0}, {1})°", System.Math.Round(Sections[index].SingleZone.Control.Initial / 0.017453292519943295D % 360D, 3), System.Math.Round(-Sections[index].SingleZone.Control.Final / 0.017453292519943295D % 360D, 3));
            NormalUnitText.Text = string.Format("({0}, {1}) g", System.Math.Round(-Sections[index].SingleZone.Centre.Initial / -9.80665D, 3), System.Math.Round(-Sections[index].SingleZone.Centre.Final / -9.80665D, 3));
            NormalHintText.Text = string.Format("({0}, {1}) g", System.Math.Round(-Sections[index].SingleZone.Top.Initial / -9.80665D, 3), System.Math.Round(-Sections[index].SingleZone.Top.Final / -9.80665D, 3));
            // Position lines are rewritten only while the box is checked. Otherwise the text keeps
            // its last values.
            if(PositionCheckBox.IsChecked.Value)
            {
                CurvedUnitTextB.Text = string.Format("X: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SixthPoint().Initial, 3), System.Math.Round(Sections[index].SixthPoint().Final, 3));
                CurvedUnitTextB.Text += string.Format("Y: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SeventhPoint().Initial, 3), System.Math.Round(Sections[index].SeventhPoint().Final, 3));
                CurvedUnitTextB.Text += string.Format("Z: ({0}, {1}) m", System.Math.Round(Sections[index].EighthPoint().Initial, 3), System.Math.Round(Sections[index].EighthPoint().Final, 3));
            }
            if(derivativePanelOpen)
            {
                // -1 is passed as the keyframe index because a single zone has no selected
                // keyframe.
                derivativePanel.RenderSelection(index, -1);
            }
        }
        /// <summary>
        /// Refreshes the read-outs for a multi zone section. The three indices are the selected
        /// keyframes of the first, second and third tracks.
        /// </summary>
        private void UpdateDetailLabels(int index, int firstIndex, int secondIndex, int thirdIndex)
        {
            CurvedUnitTextA.Text = string.Format("Speed: ({0}, {1}) m/s · ", System.Math.Round(Sections[index].NinthPoint().Initial, 2), System.Math.Round(Sections[index].NinthPoint().Final, 2));
            CurvedUnitTextA.Text += string.Format("Yaw: ({0}, {1})° · ", System.Math.Round(Sections[index].FirstPoint().Initial / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].FirstPoint().Final / 0.017453292519943295D % 360D, 2));
            CurvedUnitTextA.Text += string.Format("Pitch: ({0}, {1})°", System.Math.Round(Sections[index].SecondPoint().Initial / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].SecondPoint().Final / 0.017453292519943295D % 360D, 2));
            // Mode 0 shows the keyframe's Position pair. Any other mode shows Extent and Margin
            // instead.
            if((int)Sections[index].Mode() == 0)
            {
                MultiRollUnitText.Text = string.Format("({0}, {1})°", System.Math.Round(Sections[index].MultiZone.FirstTrack.Keyframes[firstIndex].Position.Initial / 0.017453292519943295D % 360D, 3), System.Math.Round(Sections[index].MultiZone.FirstTrack.Keyframes[firstIndex].Position.Final / 0.017453292519943295D % 360D, 3));
            }
            else
            {
                MultiRollUnitText.Text = string.Format("({0}, {1})°", System.Math.Round(Sections[index].MultiZone.FirstTrack.Keyframes[firstIndex].Extent / 0.017453292519943295D % 360D, 3), System.Math.Round(Sections[index].MultiZone.FirstTrack.Keyframes[firstIndex].Margin / 0.017453292519943295D % 360D, 3));
            }
            MultiNormalUnitText.Text = string.Format("({0}, {1}) g", System.Math.Round(-Sections[index].MultiZone.SecondTrack.Keyframes[secondIndex].Position.Initial / -9.80665D, 3), System.Math.Round(-Sections[index].MultiZone.SecondTrack.Keyframes[secondIndex].Position.Final / -9.80665D, 3));
            MultiLateralUnitText.Text = string.Format("({0}, {1}) g", System.Math.Round(-Sections[index].MultiZone.ThirdTrack.Keyframes[thirdIndex].Position.Initial / -9.80665D, 3), System.Math.Round(-Sections[index].MultiZone.ThirdTrack.Keyframes[thirdIndex].Position.Final / -9.80665D, 3));
            if(PositionCheckBox.IsChecked.Value)
            {
                CurvedUnitTextB.Text = string.Format("X: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SixthPoint().Initial, 3), System.Math.Round(Sections[index].SixthPoint().Final, 3));
                CurvedUnitTextB.Text += string.Format("Y: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SeventhPoint().Initial, 3), System.Math.Round(Sections[index].SeventhPoint().Final, 3));
                CurvedUnitTextB.Text += string.Format("Z: ({0}, {1}) m", System.Math.Round(Sections[index].EighthPoint().Initial, 3), System.Math.Round(Sections[index].EighthPoint().Final, 3));
            }
            if(derivativePanelOpen)
            {
                // The derivative panel draws the keyframe of whichever track its phase points at.
                // A phase not listed draws nothing new.
                switch(derivativePanel.phase)
                {
                    case CurveKind.First:
                        derivativePanel.RenderSelection(index, firstIndex);
                    break;
                    case CurveKind.Second:
                        derivativePanel.RenderSelection(index, secondIndex);
                    break;
                    case CurveKind.Third:
                        derivativePanel.RenderSelection(index, thirdIndex);
                    break;
                }
            }
        }
        /// <summary>
        /// Refreshes the read-outs for a straight section, putting roll, normal and lateral into
        /// one line.
        /// </summary>
        private void UpdateNormalLabels(int index)
        {
            CurvedUnitTextA.Text = string.Format("Speed: ({0}, {1}) m/s · ", System.Math.Round(Sections[index].NinthPoint().Initial, 2), System.Math.Round(Sections[index].NinthPoint().Final, 2));
            CurvedUnitTextA.Text += string.Format("Yaw: ({0}, {1})° · ", System.Math.Round(Sections[index].FirstPoint().Initial / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].FirstPoint().Final / 0.017453292519943295D % 360D, 2));
            CurvedUnitTextA.Text += string.Format("Pitch: ({0}, {1})°", System.Math.Round(Sections[index].SecondPoint().Initial / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].SecondPoint().Final / 0.017453292519943295D % 360D, 2));
            StraightUnitText.Text = string.Format("({0}, {1})°", System.Math.Round(Sections[index].Straight.Control.Initial / 0.017453292519943295D % 360D, 3), System.Math.Round(-Sections[index].Straight.Control.Final / 0.017453292519943295D % 360D, 3));
            // FourthPoint and FifthPoint are in m/s² and are shown in g, e.g. 9.80665 gives 1.
            StraightUnitText.Text += string.Format(" · Normal: ({0}, {1}) g · ", System.Math.Round(-Sections[index].FourthPoint().Initial / -9.80665D, 3), System.Math.Round(-Sections[index].FourthPoint().Final / -9.80665D, 3));
            StraightUnitText.Text += string.Format("Lateral: ({0}, {1}) g", System.Math.Round(-Sections[index].FifthPoint().Initial / -9.80665D, 3), System.Math.Round(-Sections[index].FifthPoint().Final / -9.80665D, 3));
            if(PositionCheckBox.IsChecked.Value)
            {
                CurvedUnitTextB.Text = string.Format("X: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SixthPoint().Initial, 3), System.Math.Round(Sections[index].SixthPoint().Final, 3));
                CurvedUnitTextB.Text += string.Format("Y: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SeventhPoint().Initial, 3), System.Math.Round(Sections[index].SeventhPoint().Final, 3));
                CurvedUnitTextB.Text += string.Format("Z: ({0}, {1}) m", System.Math.Round(Sections[index].EighthPoint().Initial, 3), System.Math.Round(Sections[index].EighthPoint().Final, 3));
            }
        }
        /// <summary>
        /// Refreshes the read-outs for a curved section. This uses the same layout as the straight
        /// version, with the roll taken from the curve's ControlPoint.
        /// </summary>
        private void UpdateLateralLabels(int index)
        {
            CurvedUnitTextA.Text = string.Format("Speed: ({0}, {1}) m/s · ", System.Math.Round(Sections[index].NinthPoint().Initial, 2), System.Math.Round(Sections[index].NinthPoint().Final, 2));
            CurvedUnitTextA.Text += string.Format("Yaw: ({0}, {1})° · ", System.Math.Round(Sections[index].FirstPoint().Initial / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].FirstPoint().Final / 0.017453292519943295D % 360D, 2));
            CurvedUnitTextA.Text += string.Format("Pitch: ({0}, {1})°", System.Math.Round(Sections[index].SecondPoint().Initial / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].SecondPoint().Final / 0.017453292519943295D % 360D, 2));
            CurvedRollText.Text = string.Format("({0}, {1})°", System.Math.Round(Sections[index].Curved.ControlPoint.Initial / 0.017453292519943295D % 360D, 3), System.Math.Round(-Sections[index].Curved.ControlPoint.Final / 0.017453292519943295D % 360D, 3));
            CurvedRollText.Text += string.Format(" · Normal: ({0}, {1}) g · ", System.Math.Round(-Sections[index].FourthPoint().Initial / -9.80665D, 3), System.Math.Round(-Sections[index].FourthPoint().Final / -9.80665D, 3));
            CurvedRollText.Text += string.Format("Lateral: ({0}, {1}) g", System.Math.Round(-Sections[index].FifthPoint().Initial / -9.80665D, 3), System.Math.Round(-Sections[index].FifthPoint().Final / -9.80665D, 3));
            if(PositionCheckBox.IsChecked.Value)
            {
                CurvedUnitTextB.Text = string.Format("X: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SixthPoint().Initial, 3), System.Math.Round(Sections[index].SixthPoint().Final, 3));
                CurvedUnitTextB.Text += string.Format("Y: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SeventhPoint().Initial, 3), System.Math.Round(Sections[index].SeventhPoint().Final, 3));
                CurvedUnitTextB.Text += string.Format("Z: ({0}, {1}) m", System.Math.Round(Sections[index].EighthPoint().Initial, 3), System.Math.Round(Sections[index].EighthPoint().Final, 3));
            }
        }
    }
}
