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
        private void ApplyRecordedEdit(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            SectionList.SelectedIndex = record.Id;
            switch(record.Kind)
            {
                case EditKind.bj:
                    if(record.GroupId > -1)
                    {
                        MultiRollInput.ValueNoEvent = record.PrimaryPair.cc.Rotation / 0.017453292519943295D;
                        MultiRollSlider.Value = MultiRollInput.Value;
                        MultiRollUnitCombo.SelectedIndex = (int)record.PrimaryPair.cc.Kind;
                        Sections[record.Id].MultiZone.ku.jz[record.GroupId].ga = record.PrimaryPair.cc;
                    }
                    else
                    {
                        RollInputMini.ValueNoEvent = record.PrimaryPair.cc.Rotation / 0.017453292519943295D;
                        RollSlider.Value = RollInputMini.Value;
                        RollUnitCombo.SelectedIndex = (int)record.PrimaryPair.cc.Kind;
                        Sections[record.Id].SingleZone.nq = record.PrimaryPair.cc;
                    }
                    break;
                case EditKind.bk:
                    if(record.GroupId > -1)
                    {
                        MultiLateralInput.ValueNoEvent = -record.PrimaryPair.cc.Rotation / -9.80665D;
                        MultiLateralSlider.Value = MultiLateralInput.Value;
                        MultiLateralUnitCombo.SelectedIndex = (int)record.PrimaryPair.cc.Kind;
                        Sections[record.Id].MultiZone.kv.jz[record.GroupId].ga = record.PrimaryPair.cc;
                    }
                    else
                    {
                        NormalInputMini.ValueNoEvent = -record.PrimaryPair.cc.Rotation / -9.80665D;
                        NormalSlider.Value = NormalInputMini.Value;
                        NormalUnitCombo.SelectedIndex = (int)record.PrimaryPair.cc.Kind;
                        Sections[record.Id].SingleZone.nr = record.PrimaryPair.cc;
                    }
                    break;
                case EditKind.bl:
                    if(record.GroupId > -1)
                    {
                        MultiNormalInput.ValueNoEvent = -record.PrimaryPair.cc.Rotation / -9.80665D;
                        MultiNormalSlider.Value = MultiNormalInput.Value;
                        MultiNormalUnitCombo.SelectedIndex = (int)record.PrimaryPair.cc.Kind;
                        Sections[record.Id].MultiZone.kw.jz[record.GroupId].ga = record.PrimaryPair.cc;
                    }
                    else
                    {
                        LateralInputMini.ValueNoEvent = -record.PrimaryPair.cc.Rotation / -9.80665D;
                        LateralSlider.Value = LateralInputMini.Value;
                        LateralUnitCombo.SelectedIndex = (int)record.PrimaryPair.cc.Kind;
                        Sections[record.Id].SingleZone.ns = record.PrimaryPair.cc;
                    }
                    break;
                case EditKind.bg:
                    if(record.GroupId > -1)
                    {
                        int selectedTrack = (int)FirstPointSlider.Tag;
                        switch(selectedTrack)
                        {
                            case 0:
                                FirstPointNumeric.ValueNoEvent = record.PrimaryPair.cc.Rotation;
                            break;
                            case 1:
                                FirstPointNumeric.ValueNoEvent = record.SecondaryPair.cc.Rotation;
                            break;
                            case 2:
                                FirstPointNumeric.ValueNoEvent = record.TertiaryPair.cc.Rotation;
                            break;
                        }

                        FirstPointSlider.Value = FirstPointNumeric.Value;
                        Sections[record.Id].MultiZone.ku.jz[record.GroupId].gc = record.PrimaryPair.cc.Rotation;
                        Sections[record.Id].MultiZone.ku.jz[record.GroupId].gb = (int)(record.PrimaryPair.cc.Rotation * PixelScale);
                        Sections[record.Id].MultiZone.kv.jz[record.SizeX].gc = record.SecondaryPair.cc.Rotation;
                        Sections[record.Id].MultiZone.kv.jz[record.SizeX].gb = (int)(record.SecondaryPair.cc.Rotation * PixelScale);
                        Sections[record.Id].MultiZone.kw.jz[record.SizeY].gc = record.TertiaryPair.cc.Rotation;
                        Sections[record.Id].MultiZone.kw.jz[record.SizeY].gb = (int)(record.TertiaryPair.cc.Rotation * PixelScale);
                        CurveTypeCombo.SelectedIndex = (int)record.PrimaryPair.cc.Kind;
                        Sections[record.Id].MultiZone.kp = (Toggle)(record.PrimaryPair.cc.Kind);
                        FirstPointList.Items.Refresh();
                        MomentList.Items.Refresh();
                        LoadList.Items.Refresh();
                    }
                    else
                    {
                        TimeInput.ValueNoEvent = record.PrimaryPair.cc.Rotation;
                        TimeSlider.Value = TimeInput.Value;
                        TimeUnitCombo.SelectedIndex = (int)record.PrimaryPair.cc.Kind;
                        Sections[record.Id].SingleZone.nl = record.PrimaryPair.cc.Rotation;
                        Sections[record.Id].SingleZone.nk = (Toggle)(record.PrimaryPair.cc.Kind);
                    }
                    break;
            }
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        private ConnectorSet BuildBodyState(ref System.Collections.Generic.List<Component> segments, int index)
        {
            double storedTime = segments[index].SingleZone.nl;
            double inputTime = TimeInput.Value;
            Material oldRoll = segments[index].SingleZone.nq.Clone();
            Material newRoll = oldRoll.Clone();
            Material oldNormal = segments[index].SingleZone.nr.Clone();
            Material newNormal = oldNormal.Clone();
            Material oldLateral = segments[index].SingleZone.ns.Clone();
            Material newLateral = oldLateral.Clone();
            Toggle selectedMode = (Toggle)(TimeUnitCombo.SelectedIndex);
            Toggle storedMode = segments[index].SingleZone.nk;
            return new ConnectorSet(storedTime, inputTime, oldRoll, newRoll, oldNormal, newNormal, oldLateral, newLateral, selectedMode, storedMode);
        }
        private SampleRecord BuildSecondaryState(ref System.Collections.Generic.List<Component> segments, int index)
        {
            double oldLength = segments[index].Straight.lr * segments[index].Straight.ly;
            double newLength = StraightLengthInput.Value;
            double oldSpeed = segments[index].Straight.ln.jc;
            double newSpeed = StraightLeftInput.Value;
            bool oldFixed = segments[index].Straight.lx;
            bool newFixed = StraightRadioA.IsChecked.Value;
            Material roll = segments[index].Straight.lu.Clone();
            return new SampleRecord(oldLength, newLength, oldSpeed, newSpeed, oldFixed, newFixed, roll, roll);
        }
        private SimulationParams BuildFullState(ref System.Collections.Generic.List<Component> segments, int index)
        {
            double oldAngle = segments[index].Curved.ie() / 0.017453292519943295D;
            double newAngle = CurveAngleNumeric.Value;
            double oldLeadIn = segments[index].Curved.ig() / 0.017453292519943295D;
            double newLeadIn = CurveLeadInNumeric.Value;
            double oldLeadOut = segments[index].Curved.ih() / 0.017453292519943295D;
            double newLeadOut = CurveLeadOutNumeric.Value;
            double oldRadius = segments[index].Curved.id();
            double newRadius = CurveRadiusNumeric.Value;
            double oldDirection = -segments[index].Curved.ho / 0.017453292519943295D;
            double newDirection = CurveDirectionNumeric.Value;
            double oldSpeed = segments[index].Curved.he.jc;
            double newSpeed = CurveSpeedMini.Value;
            bool oldFixed = segments[index].Curved.hr;
            bool newFixed = CurvedRadioA.IsChecked.Value;
            ItemKind oldLeadInType = segments[index].Curved.hm.Kind;
            ItemKind newLeadInType = (ItemKind)(CurveLeadInTypeCombo.SelectedIndex);
            ItemKind oldLeadOutType = segments[index].Curved.hn.Kind;
            ItemKind newLeadOutType = (ItemKind)(CurveLeadOutTypeCombo.SelectedIndex);
            Material roll = segments[index].Curved.hl.Clone();
            return new SimulationParams(oldAngle, newAngle, oldLeadIn, newLeadIn, oldLeadOut, newLeadOut, oldRadius, newRadius, oldDirection, newDirection, oldSpeed, newSpeed, oldFixed, newFixed, oldLeadInType, newLeadInType, oldLeadOutType, newLeadOutType, roll, roll);
        }
        private void PushVectorInputs(ref ElementDescriptor record)
        {
            record.ParamData.Origin.jc = CurveAngleSlider.Value;
            record.ParamData.Extent.jc = CurveLeadInSlider.Value;
            record.ParamData.Offset.jc = -CurveLeadOutSlider.Value;
        }
        private void ApplyPointEdit(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            int sectionIndex = record.Id;
            int firstIndex = record.GridData.df;
            int secondIndex = record.GridData.dg;
            double firstValue = record.GridData.dh.jb;
            double secondValue = record.GridData.di.jb;
            if(SectionList.SelectedIndex != sectionIndex)
            {
                SectionList.SelectedIndex = sectionIndex;
            }
            switch(record.SecondaryKind)
            {
                case EditKind.bj:
                    Sections[sectionIndex].MultiZone.ku.jz[firstIndex].gc = firstValue;
                    Sections[sectionIndex].MultiZone.ku.jz[secondIndex].gc = secondValue;
                    Sections[sectionIndex].MultiZone.ku.jz[firstIndex].gb = (int)System.Math.Round(firstValue * PixelScale);
                    Sections[sectionIndex].MultiZone.ku.jz[secondIndex].gb = (int)System.Math.Round(secondValue * PixelScale);
                    FirstPointList.SelectedIndex = firstIndex;
                    SelectFirstTrackColor(null, null);
                    FirstPointList.Items.Refresh();
                    break;
                case EditKind.bk:
                    Sections[sectionIndex].MultiZone.kv.jz[firstIndex].gc = firstValue;
                    Sections[sectionIndex].MultiZone.kv.jz[secondIndex].gc = secondValue;
                    Sections[sectionIndex].MultiZone.kv.jz[firstIndex].gb = (int)System.Math.Round(firstValue * PixelScale);
                    Sections[sectionIndex].MultiZone.kv.jz[secondIndex].gb = (int)System.Math.Round(secondValue * PixelScale);
                    MomentList.SelectedIndex = firstIndex;
                    SelectSecondTrackColor(null, null);
                    MomentList.Items.Refresh();
                    break;
                case EditKind.bl:
                    Sections[sectionIndex].MultiZone.kw.jz[firstIndex].gc = firstValue;
                    Sections[sectionIndex].MultiZone.kw.jz[secondIndex].gc = secondValue;
                    Sections[sectionIndex].MultiZone.kw.jz[firstIndex].gb = (int)System.Math.Round(firstValue * PixelScale);
                    Sections[sectionIndex].MultiZone.kw.jz[secondIndex].gb = (int)System.Math.Round(secondValue * PixelScale);
                    LoadList.SelectedIndex = firstIndex;
                    SelectThirdTrackColor(null, null);
                    LoadList.Items.Refresh();
                    break;
            }
            suppressUpdates = false;
            RefreshSections(ref Sections, sectionIndex, PixelScale);
        }
        private void ApplyPointEditAlt(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            int sectionIndex = record.Id;
            int firstIndex = record.GridData.df;
            int secondIndex = record.GridData.dg;
            double firstValue = record.GridData.dh.jc;
            double secondValue = record.GridData.di.jc;
            if(SectionList.SelectedIndex != sectionIndex)
            {
                SectionList.SelectedIndex = sectionIndex;
            }
            switch(record.SecondaryKind)
            {
                case EditKind.bj:
                    Sections[sectionIndex].MultiZone.ku.jz[firstIndex].gc = firstValue;
                    Sections[sectionIndex].MultiZone.ku.jz[secondIndex].gc = secondValue;
                    Sections[sectionIndex].MultiZone.ku.jz[firstIndex].gb = (int)System.Math.Round(firstValue * PixelScale);
                    Sections[sectionIndex].MultiZone.ku.jz[secondIndex].gb = (int)System.Math.Round(secondValue * PixelScale);
                    FirstPointList.SelectedIndex = firstIndex;
                    SelectFirstTrackColor(null, null);
                    FirstPointList.Items.Refresh();
                    break;
                case EditKind.bk:
                    Sections[sectionIndex].MultiZone.kv.jz[firstIndex].gc = firstValue;
                    Sections[sectionIndex].MultiZone.kv.jz[secondIndex].gc = secondValue;
                    Sections[sectionIndex].MultiZone.kv.jz[firstIndex].gb = (int)System.Math.Round(firstValue * PixelScale);
                    Sections[sectionIndex].MultiZone.kv.jz[secondIndex].gb = (int)System.Math.Round(secondValue * PixelScale);
                    MomentList.SelectedIndex = firstIndex;
                    SelectSecondTrackColor(null, null);
                    MomentList.Items.Refresh();
                    break;
                case EditKind.bl:
                    Sections[sectionIndex].MultiZone.kw.jz[firstIndex].gc = firstValue;
                    Sections[sectionIndex].MultiZone.kw.jz[secondIndex].gc = secondValue;
                    Sections[sectionIndex].MultiZone.kw.jz[firstIndex].gb = (int)System.Math.Round(firstValue * PixelScale);
                    Sections[sectionIndex].MultiZone.kw.jz[secondIndex].gb = (int)System.Math.Round(secondValue * PixelScale);
                    LoadList.SelectedIndex = firstIndex;
                    SelectThirdTrackColor(null, null);
                    LoadList.Items.Refresh();
                    break;
            }
            suppressUpdates = false;
            RefreshSections(ref Sections, sectionIndex, PixelScale);
        }
        private void ApplyAbsoluteValues(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            if(SectionList.SelectedIndex != record.Id)
            {
                SectionList.SelectedIndex = record.Id;
            }
            TimeSlider.Value = record.SetData.Origin.jb;
            TimeInput.ValueNoEvent = TimeSlider.Value;
            TimeUnitCombo.SelectedIndex = (int)record.SetData.Links.cg;
            RollSlider.Value = record.SetData.FirstRange.cc.Rotation / 0.017453292519943295D;
            RollInputMini.ValueNoEvent = RollSlider.Value;
            RollUnitCombo.SelectedIndex = (int)record.SetData.FirstRange.cc.Kind;
            Sections[record.Id].SingleZone.nq = record.SetData.FirstRange.cc.Clone();
            NormalSlider.Value = -record.SetData.SecondRange.cc.Rotation / -9.80665D;
            NormalInputMini.ValueNoEvent = NormalSlider.Value;
            NormalUnitCombo.SelectedIndex = (int)record.SetData.SecondRange.cc.Kind;
            Sections[record.Id].SingleZone.nr = record.SetData.SecondRange.cc.Clone();
            LateralSlider.Value = -record.SetData.ThirdRange.cc.Rotation / -9.80665D;
            LateralInputMini.ValueNoEvent = LateralSlider.Value;
            LateralUnitCombo.SelectedIndex = (int)record.SetData.ThirdRange.cc.Kind;
            Sections[record.Id].SingleZone.ns = record.SetData.ThirdRange.cc.Clone();
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        private void ApplyAbsoluteValuesAlt(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            if(SectionList.SelectedIndex != record.Id)
            {
                SectionList.SelectedIndex = record.Id;
            }
            TimeSlider.Value = record.SetData.Origin.jc;
            TimeInput.ValueNoEvent = TimeSlider.Value;
            TimeUnitCombo.SelectedIndex = (int)record.SetData.Links.ch;
            RollSlider.Value = record.SetData.FirstRange.cd.Rotation / 0.017453292519943295D;
            RollInputMini.ValueNoEvent = RollSlider.Value;
            RollUnitCombo.SelectedIndex = (int)record.SetData.FirstRange.cd.Kind;
            Sections[record.Id].SingleZone.nq = record.SetData.FirstRange.cd.Clone();
            NormalSlider.Value = -record.SetData.SecondRange.cd.Rotation / -9.80665D;
            NormalInputMini.ValueNoEvent = NormalSlider.Value;
            NormalUnitCombo.SelectedIndex = (int)record.SetData.SecondRange.cd.Kind;
            Sections[record.Id].SingleZone.nr = record.SetData.SecondRange.cd.Clone();
            LateralSlider.Value = -record.SetData.ThirdRange.cd.Rotation / -9.80665D;
            LateralInputMini.ValueNoEvent = LateralSlider.Value;
            LateralUnitCombo.SelectedIndex = (int)record.SetData.ThirdRange.cd.Kind;
            Sections[record.Id].SingleZone.ns = record.SetData.ThirdRange.cd.Clone();
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        private void ApplyFlagInputs(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            if(SectionList.SelectedIndex != record.Id)
            {
                SectionList.SelectedIndex = record.Id;
            }
            StraightLengthSlider.Value = record.ProbeData.Position.jb;
            StraightRollSlider.Value = record.ProbeData.Bounds.cc.Rotation / 0.017453292519943295D;
            Sections[record.Id].Straight.lu = record.ProbeData.Bounds.cc.Clone();
            StraightTypeCombo.SelectedIndex = (int)record.ProbeData.Bounds.cc.Kind;
            StraightLeftInput.Value = record.ProbeData.Velocity.jb;
            Sections[record.Id].Straight.ln.jc = StraightLeftInput.Value;
            if(record.ProbeData.Flags.StartFixed)
            {
                StraightRadioA.IsChecked = new System.Nullable<bool>(true);
                StraightLeftInput.IsEnabled = false;
            }
            else
            {
                StraightRadioB.IsChecked = new System.Nullable<bool>(true);
                StraightLeftInput.IsEnabled = true;
            }
            Sections[record.Id].Straight.lx = record.ProbeData.Flags.StartFixed;
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        private void ApplyFlagInputsAlt(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            if(SectionList.SelectedIndex != record.Id)
            {
                SectionList.SelectedIndex = record.Id;
            }
            StraightLengthSlider.Value = record.ProbeData.Position.jc;
            StraightRollSlider.Value = record.ProbeData.Bounds.cd.Rotation / 0.017453292519943295D;
            Sections[record.Id].Straight.lu = record.ProbeData.Bounds.cd.Clone();
            StraightTypeCombo.SelectedIndex = (int)record.ProbeData.Bounds.cd.Kind;
            StraightLeftInput.Value = record.ProbeData.Velocity.jc;
            Sections[record.Id].Straight.ln.jc = StraightLeftInput.Value;
            if(record.ProbeData.Flags.EndFixed)
            {
                StraightRadioA.IsChecked = new System.Nullable<bool>(true);
                StraightLeftInput.IsEnabled = false;
            }
            else
            {
                StraightRadioB.IsChecked = new System.Nullable<bool>(true);
                StraightLeftInput.IsEnabled = true;
            }
            Sections[record.Id].Straight.lx = record.ProbeData.Flags.EndFixed;
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        private void ApplyVectorCommands(ref ElementDescriptor record)
        {
            if(SectionList.SelectedIndex != record.Id)
            {
                SectionList.SelectedIndex = record.Id;
            }
            curveRecording = false;
            CurveAngleSlider.Value = record.ParamData.Origin.jb;
            CurveLeadInSlider.Value = record.ParamData.Extent.jb;
            CurveLeadOutSlider.Value = -record.ParamData.Offset.jb;
            CurveRadiusSlider.Value = record.ParamData.Scale.jb;
            CurveRollSlider.Value = record.ParamData.Nodes.cc.Rotation / 0.017453292519943295D;
            CurveDirectionSlider.Value = record.ParamData.Bias.jb;
            curveRecording = true;
            suppressUpdates = true;
            CurveLeadInTypeCombo.SelectedIndex = (int)record.ParamData.PrimaryPair.ca;
            Sections[record.Id].Curved.hm.Kind = record.ParamData.PrimaryPair.ca;
            CurveLeadOutTypeCombo.SelectedIndex = (int)record.ParamData.SecondaryPair.ca;
            Sections[record.Id].Curved.hn.Kind = record.ParamData.SecondaryPair.ca;
            CurveRollTypeCombo.SelectedIndex = (int)record.ParamData.Nodes.cc.Kind;
            Sections[record.Id].Curved.hl = record.ParamData.Nodes.cc.Clone();
            CurveSpeedMini.Value = record.ParamData.Tolerance.jb;
            Sections[record.Id].Curved.he.jc = CurveSpeedMini.Value;
            if(record.ParamData.Options.StartFixed)
            {
                CurvedRadioA.IsChecked = new System.Nullable<bool>(true);
                CurveSpeedMini.IsEnabled = false;
            }
            else
            {
                CurvedRadioB.IsChecked = new System.Nullable<bool>(true);
                CurveSpeedMini.IsEnabled = true;
            }
            Sections[record.Id].Curved.hr = record.ParamData.Options.StartFixed;
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        private void ApplyVectorCommandsAlt(ref ElementDescriptor record)
        {
            if(SectionList.SelectedIndex != record.Id)
            {
                SectionList.SelectedIndex = record.Id;
            }
            curveRecording = false;
            CurveAngleSlider.Value = record.ParamData.Origin.jc;
            CurveLeadInSlider.Value = record.ParamData.Extent.jc;
            CurveLeadOutSlider.Value = -record.ParamData.Offset.jc;
            CurveRadiusSlider.Value = record.ParamData.Scale.jc;
            CurveRollSlider.Value = record.ParamData.Nodes.cd.Rotation / 0.017453292519943295D;
            CurveDirectionSlider.Value = record.ParamData.Bias.jc;
            curveRecording = true;
            suppressUpdates = true;
            CurveLeadInTypeCombo.SelectedIndex = (int)record.ParamData.PrimaryPair.cb;
            Sections[record.Id].Curved.hm.Kind = record.ParamData.PrimaryPair.cb;
            CurveLeadOutTypeCombo.SelectedIndex = (int)record.ParamData.SecondaryPair.cb;
            Sections[record.Id].Curved.hn.Kind = record.ParamData.SecondaryPair.cb;
            CurveRollTypeCombo.SelectedIndex = (int)record.ParamData.Nodes.cd.Kind;
            Sections[record.Id].Curved.hl = record.ParamData.Nodes.cd.Clone();
            CurveSpeedMini.Value = record.ParamData.Tolerance.jc;
            Sections[record.Id].Curved.he.jc = CurveSpeedMini.Value;
            if(record.ParamData.Options.EndFixed)
            {
                CurvedRadioA.IsChecked = new System.Nullable<bool>(true);
                CurveSpeedMini.IsEnabled = false;
            }
            else
            {
                CurvedRadioB.IsChecked = new System.Nullable<bool>(true);
                CurveSpeedMini.IsEnabled = true;
            }
            Sections[record.Id].Curved.hr = record.ParamData.Options.EndFixed;
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        private void ApplyRecordedEditAlt(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            SectionList.SelectedIndex = record.Id;
            switch(record.Kind)
            {
                case EditKind.bj:
                    if(record.GroupId > -1)
                    {
                        MultiRollInput.ValueNoEvent = record.PrimaryPair.cd.Rotation / 0.017453292519943295D;
                        MultiRollSlider.Value = MultiRollInput.Value;
                        MultiRollUnitCombo.SelectedIndex = (int)record.PrimaryPair.cd.Kind;
                        Sections[record.Id].MultiZone.ku.jz[record.GroupId].ga = record.PrimaryPair.cd;
                    }
                    else
                    {
                        RollInputMini.ValueNoEvent = record.PrimaryPair.cd.Rotation / 0.017453292519943295D;
                        RollSlider.Value = RollInputMini.Value;
                        RollUnitCombo.SelectedIndex = (int)record.PrimaryPair.cd.Kind;
                        Sections[record.Id].SingleZone.nq = record.PrimaryPair.cd;
                    }
                    break;
                case EditKind.bk:
                    if(record.GroupId > -1)
                    {
                        MultiLateralInput.ValueNoEvent = -record.PrimaryPair.cd.Rotation / -9.80665D;
                        MultiLateralSlider.Value = MultiLateralInput.Value;
                        MultiLateralUnitCombo.SelectedIndex = (int)record.PrimaryPair.cd.Kind;
                        Sections[record.Id].MultiZone.kv.jz[record.GroupId].ga = record.PrimaryPair.cd;
                    }
                    else
                    {
                        NormalInputMini.ValueNoEvent = -record.PrimaryPair.cd.Rotation / -9.80665D;
                        NormalSlider.Value = NormalInputMini.Value;
                        NormalUnitCombo.SelectedIndex = (int)record.PrimaryPair.cd.Kind;
                        Sections[record.Id].SingleZone.nr = record.PrimaryPair.cd;
                    }
                    break;
                case EditKind.bl:
                    if(record.GroupId > -1)
                    {
                        MultiNormalInput.ValueNoEvent = -record.PrimaryPair.cd.Rotation / -9.80665D;
                        MultiNormalSlider.Value = MultiNormalInput.Value;
                        MultiNormalUnitCombo.SelectedIndex = (int)record.PrimaryPair.cd.Kind;
                        Sections[record.Id].MultiZone.kw.jz[record.GroupId].ga = record.PrimaryPair.cd;
                    }
                    else
                    {
                        LateralInputMini.ValueNoEvent = -record.PrimaryPair.cd.Rotation / -9.80665D;
                        LateralSlider.Value = LateralInputMini.Value;
                        LateralUnitCombo.SelectedIndex = (int)record.PrimaryPair.cd.Kind;
                        Sections[record.Id].SingleZone.ns = record.PrimaryPair.cd;
                    }
                    break;
                case EditKind.bg:
                    if(record.GroupId > -1)
                    {
                        int selectedTrack = (int)FirstPointSlider.Tag;
                        switch(selectedTrack)
                        {
                            case 0:
                                FirstPointNumeric.ValueNoEvent = record.PrimaryPair.cd.Rotation;
                            break;
                            case 1:
                                FirstPointNumeric.ValueNoEvent = record.SecondaryPair.cd.Rotation;
                            break;
                            case 2:
                                FirstPointNumeric.ValueNoEvent = record.TertiaryPair.cd.Rotation;
                            break;
                        }

                        FirstPointSlider.Value = FirstPointNumeric.Value;
                        Sections[record.Id].MultiZone.ku.jz[record.GroupId].gc = record.PrimaryPair.cd.Rotation;
                        Sections[record.Id].MultiZone.ku.jz[record.GroupId].gb = (int)(record.PrimaryPair.cd.Rotation * PixelScale);
                        Sections[record.Id].MultiZone.kv.jz[record.SizeX].gc = record.SecondaryPair.cd.Rotation;
                        Sections[record.Id].MultiZone.kv.jz[record.SizeX].gb = (int)(record.SecondaryPair.cd.Rotation * PixelScale);
                        Sections[record.Id].MultiZone.kw.jz[record.SizeY].gc = record.TertiaryPair.cd.Rotation;
                        Sections[record.Id].MultiZone.kw.jz[record.SizeY].gb = (int)(record.TertiaryPair.cd.Rotation * PixelScale);
                        CurveTypeCombo.SelectedIndex = (int)record.PrimaryPair.cd.Kind;
                        Sections[record.Id].MultiZone.kp = (Toggle)(record.PrimaryPair.cd.Kind);
                        FirstPointList.Items.Refresh();
                        MomentList.Items.Refresh();
                        LoadList.Items.Refresh();
                    }
                    else
                    {
                        TimeInput.ValueNoEvent = record.PrimaryPair.cd.Rotation;
                        TimeSlider.Value = TimeInput.Value;
                        TimeUnitCombo.SelectedIndex = (int)record.PrimaryPair.cd.Kind;
                        Sections[record.Id].SingleZone.nl = record.PrimaryPair.cd.Rotation;
                        Sections[record.Id].SingleZone.nk = (Toggle)(record.PrimaryPair.cd.Kind);
                    }
                    break;
            }
            suppressUpdates = false;
            RefreshSections(ref Sections, record.Id, PixelScale);
        }
        private void SelectRow(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            MainTabs.SelectedIndex = record.Id;
            suppressUpdates = false;
        }
        private void SelectSubRow(ref ElementDescriptor record)
        {
            suppressUpdates = true;
            MainTabs.SelectedIndex = record.GroupId;
            suppressUpdates = false;
        }
        private void UndoLastChange()
        {
            ElementDescriptor record = redoStack.Pop();
            switch(record.Kind)
            {
                case EditKind.bu:
                    UndoSectionRemove(ref record);
                    break;
                case EditKind.bv:
                    UndoElementInsert(ref record);
                    break;
                case EditKind.bm:
                    UndoSectionAdd(ref record);
                    break;
                case EditKind.bn:
                    UndoElementRemove(ref record);
                    break;
                case EditKind.bs:
                    ApplyVectorCommandsAlt(ref record);
                    break;
                case EditKind.bq:
                    ApplyAbsoluteValuesAlt(ref record);
                    break;
                case EditKind.br:
                    ApplyFlagInputsAlt(ref record);
                    break;
                case EditKind.bp:
                    SelectSubRow(ref record);
                    break;
                case EditKind.bo:
                    ApplyPointEditAlt(ref record);
                    break;
                default:
                    ApplyRecordedEditAlt(ref record);
                    break;
            }
            undoStack.Push(record);
            if(!RedoButton.IsEnabled)
            {
                RedoButton.IsEnabled = true;
            }
            if(redoStack.Count == 0)
            {
                RunButton.IsEnabled = false;
            }
        }
        private void RecordChange(ElementDescriptor record)
        {
            undoStack.Push(record);
            RedoButton.IsEnabled = true;
            redoStack.Clear();
            RunButton.IsEnabled = false;
        }
        private void UpdateSummaryLabels(int index)
        {
            CurvedUnitTextA.Text = string.Format("Speed: ({0}, {1}) m/s · ", System.Math.Round(Sections[index].NinthPoint().jb, 2), System.Math.Round(Sections[index].NinthPoint().jc, 2));
            CurvedUnitTextA.Text += string.Format("Yaw: ({0}, {1})° · ", System.Math.Round(Sections[index].FirstPoint().jb / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].FirstPoint().jc / 0.017453292519943295D % 360D, 2));
            CurvedUnitTextA.Text += string.Format("Pitch: ({0}, {1})°", System.Math.Round(Sections[index].SecondPoint().jb / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].SecondPoint().jc / 0.017453292519943295D % 360D, 2));
            RollUnitText.Text = string.Format("({0}, {1})°", System.Math.Round(Sections[index].SingleZone.nc.jb / 0.017453292519943295D % 360D, 3), System.Math.Round(-Sections[index].SingleZone.nc.jc / 0.017453292519943295D % 360D, 3));
            NormalUnitText.Text = string.Format("({0}, {1}) g", System.Math.Round(-Sections[index].SingleZone.nd.jb / -9.80665D, 3), System.Math.Round(-Sections[index].SingleZone.nd.jc / -9.80665D, 3));
            NormalHintText.Text = string.Format("({0}, {1}) g", System.Math.Round(-Sections[index].SingleZone.ne.jb / -9.80665D, 3), System.Math.Round(-Sections[index].SingleZone.ne.jc / -9.80665D, 3));
            if(PositionCheckBox.IsChecked.Value)
            {
                CurvedUnitTextB.Text = string.Format("X: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SixthPoint().jb, 3), System.Math.Round(Sections[index].SixthPoint().jc, 3));
                CurvedUnitTextB.Text += string.Format("Y: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SeventhPoint().jb, 3), System.Math.Round(Sections[index].SeventhPoint().jc, 3));
                CurvedUnitTextB.Text += string.Format("Z: ({0}, {1}) m", System.Math.Round(Sections[index].EighthPoint().jb, 3), System.Math.Round(Sections[index].EighthPoint().jc, 3));
            }
            if(derivativePanelOpen)
            {
                derivativePanel.ss(index, -1);
            }
        }
        private void UpdateDetailLabels(int index, int firstIndex, int secondIndex, int thirdIndex)
        {
            CurvedUnitTextA.Text = string.Format("Speed: ({0}, {1}) m/s · ", System.Math.Round(Sections[index].NinthPoint().jb, 2), System.Math.Round(Sections[index].NinthPoint().jc, 2));
            CurvedUnitTextA.Text += string.Format("Yaw: ({0}, {1})° · ", System.Math.Round(Sections[index].FirstPoint().jb / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].FirstPoint().jc / 0.017453292519943295D % 360D, 2));
            CurvedUnitTextA.Text += string.Format("Pitch: ({0}, {1})°", System.Math.Round(Sections[index].SecondPoint().jb / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].SecondPoint().jc / 0.017453292519943295D % 360D, 2));
            if((int)Sections[index].Mode() == 0)
            {
                MultiRollUnitText.Text = string.Format("({0}, {1})°", System.Math.Round(Sections[index].MultiZone.ku.jz[firstIndex].gd.jb / 0.017453292519943295D % 360D, 3), System.Math.Round(Sections[index].MultiZone.ku.jz[firstIndex].gd.jc / 0.017453292519943295D % 360D, 3));
            }
            else
            {
                MultiRollUnitText.Text = string.Format("({0}, {1})°", System.Math.Round(Sections[index].MultiZone.ku.jz[firstIndex].ge / 0.017453292519943295D % 360D, 3), System.Math.Round(Sections[index].MultiZone.ku.jz[firstIndex].gf / 0.017453292519943295D % 360D, 3));
            }
            MultiNormalUnitText.Text = string.Format("({0}, {1}) g", System.Math.Round(-Sections[index].MultiZone.kv.jz[secondIndex].gd.jb / -9.80665D, 3), System.Math.Round(-Sections[index].MultiZone.kv.jz[secondIndex].gd.jc / -9.80665D, 3));
            MultiLateralUnitText.Text = string.Format("({0}, {1}) g", System.Math.Round(-Sections[index].MultiZone.kw.jz[thirdIndex].gd.jb / -9.80665D, 3), System.Math.Round(-Sections[index].MultiZone.kw.jz[thirdIndex].gd.jc / -9.80665D, 3));
            if(PositionCheckBox.IsChecked.Value)
            {
                CurvedUnitTextB.Text = string.Format("X: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SixthPoint().jb, 3), System.Math.Round(Sections[index].SixthPoint().jc, 3));
                CurvedUnitTextB.Text += string.Format("Y: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SeventhPoint().jb, 3), System.Math.Round(Sections[index].SeventhPoint().jc, 3));
                CurvedUnitTextB.Text += string.Format("Z: ({0}, {1}) m", System.Math.Round(Sections[index].EighthPoint().jb, 3), System.Math.Round(Sections[index].EighthPoint().jc, 3));
            }
            if(derivativePanelOpen)
            {
                switch(derivativePanel.sc)
                {
                    case CurveKind.boom:
                        derivativePanel.ss(index, firstIndex);
                    break;
                    case CurveKind.stick:
                        derivativePanel.ss(index, secondIndex);
                    break;
                    case CurveKind.bucket:
                        derivativePanel.ss(index, thirdIndex);
                    break;
                }
            }
        }
        private void UpdateNormalLabels(int index)
        {
            CurvedUnitTextA.Text = string.Format("Speed: ({0}, {1}) m/s · ", System.Math.Round(Sections[index].NinthPoint().jb, 2), System.Math.Round(Sections[index].NinthPoint().jc, 2));
            CurvedUnitTextA.Text += string.Format("Yaw: ({0}, {1})° · ", System.Math.Round(Sections[index].FirstPoint().jb / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].FirstPoint().jc / 0.017453292519943295D % 360D, 2));
            CurvedUnitTextA.Text += string.Format("Pitch: ({0}, {1})°", System.Math.Round(Sections[index].SecondPoint().jb / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].SecondPoint().jc / 0.017453292519943295D % 360D, 2));
            StraightUnitText.Text = string.Format("({0}, {1})°", System.Math.Round(Sections[index].Straight.lh.jb / 0.017453292519943295D % 360D, 3), System.Math.Round(-Sections[index].Straight.lh.jc / 0.017453292519943295D % 360D, 3));
            StraightUnitText.Text += string.Format(" · Normal: ({0}, {1}) g · ", System.Math.Round(-Sections[index].FourthPoint().jb / -9.80665D, 3), System.Math.Round(-Sections[index].FourthPoint().jc / -9.80665D, 3));
            StraightUnitText.Text += string.Format("Lateral: ({0}, {1}) g", System.Math.Round(-Sections[index].FifthPoint().jb / -9.80665D, 3), System.Math.Round(-Sections[index].FifthPoint().jc / -9.80665D, 3));
            if(PositionCheckBox.IsChecked.Value)
            {
                CurvedUnitTextB.Text = string.Format("X: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SixthPoint().jb, 3), System.Math.Round(Sections[index].SixthPoint().jc, 3));
                CurvedUnitTextB.Text += string.Format("Y: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SeventhPoint().jb, 3), System.Math.Round(Sections[index].SeventhPoint().jc, 3));
                CurvedUnitTextB.Text += string.Format("Z: ({0}, {1}) m", System.Math.Round(Sections[index].EighthPoint().jb, 3), System.Math.Round(Sections[index].EighthPoint().jc, 3));
            }
        }
        private void UpdateLateralLabels(int index)
        {
            CurvedUnitTextA.Text = string.Format("Speed: ({0}, {1}) m/s · ", System.Math.Round(Sections[index].NinthPoint().jb, 2), System.Math.Round(Sections[index].NinthPoint().jc, 2));
            CurvedUnitTextA.Text += string.Format("Yaw: ({0}, {1})° · ", System.Math.Round(Sections[index].FirstPoint().jb / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].FirstPoint().jc / 0.017453292519943295D % 360D, 2));
            CurvedUnitTextA.Text += string.Format("Pitch: ({0}, {1})°", System.Math.Round(Sections[index].SecondPoint().jb / 0.017453292519943295D % 360D, 2), System.Math.Round(Sections[index].SecondPoint().jc / 0.017453292519943295D % 360D, 2));
            CurvedRollText.Text = string.Format("({0}, {1})°", System.Math.Round(Sections[index].Curved.gy.jb / 0.017453292519943295D % 360D, 3), System.Math.Round(-Sections[index].Curved.gy.jc / 0.017453292519943295D % 360D, 3));
            CurvedRollText.Text += string.Format(" · Normal: ({0}, {1}) g · ", System.Math.Round(-Sections[index].FourthPoint().jb / -9.80665D, 3), System.Math.Round(-Sections[index].FourthPoint().jc / -9.80665D, 3));
            CurvedRollText.Text += string.Format("Lateral: ({0}, {1}) g", System.Math.Round(-Sections[index].FifthPoint().jb / -9.80665D, 3), System.Math.Round(-Sections[index].FifthPoint().jc / -9.80665D, 3));
            if(PositionCheckBox.IsChecked.Value)
            {
                CurvedUnitTextB.Text = string.Format("X: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SixthPoint().jb, 3), System.Math.Round(Sections[index].SixthPoint().jc, 3));
                CurvedUnitTextB.Text += string.Format("Y: ({0}, {1}) m  ·  ", System.Math.Round(Sections[index].SeventhPoint().jb, 3), System.Math.Round(Sections[index].SeventhPoint().jc, 3));
                CurvedUnitTextB.Text += string.Format("Z: ({0}, {1}) m", System.Math.Round(Sections[index].EighthPoint().jb, 3), System.Math.Round(Sections[index].EighthPoint().jc, 3));
            }
        }
    }
}
