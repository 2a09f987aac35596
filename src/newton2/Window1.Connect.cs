/*
 * Stores each element declared in Window1's markup in its field and attaches the event handlers
 * named for it, one connection id per call. The WPF markup loader calls
 * IComponentConnector.Connect with a numeric id and the object it has just created. The matching
 * case casts that object to its declared control type, assigns the field, subscribes the handlers,
 * and returns at once, so no case falls through into the next. Ids with no case, such as 2 to 13,
 * 41 to 43 and anything above 216, land in the default branch, which sets componentLoaded to true.
 * Handlers are attached while loading is still under way, so one can fire before the fields for
 * later ids have been assigned.
 */
namespace newton2
{
    public sealed partial class Window1 : System.Windows.Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        /// <summary>
        /// DebuggerNonUserCode lets a Just My Code debugger step over this method, and
        /// EditorBrowsable(Never) hides it from IntelliSense. Because it is an explicit interface
        /// implementation, it can only be called through an IComponentConnector reference, not as a
        /// plain member of Window1.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            // Each id names exactly one element, and each cast below is a direct cast. If an
            // element's type in the markup no longer matches the type in its case, loading throws
            // InvalidCastException. A change to an element's type must therefore be made in the
            // markup, the field and the cast together.
            int id = connectionId;
            switch (id)
            {
                // Id 1 is the root window itself, cast to Window1. MouseLeftButtonDown is a
                // bubbling event, so a left press on any child that does not mark the event
                // handled also reaches MoveWindow, not only a press on the bare window background.
                case 1:
                    {
                        MainWindow = (Window1)target;
                        MainWindow.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(MoveWindow);
                        // Loaded fires after the window has been built and laid out, which is
                        // after every Connect call has finished. MainWindowLoad can therefore use
                        // any field assigned in this method, unlike handlers that fire during
                        // loading.
                        MainWindow.Loaded += new System.Windows.RoutedEventHandler(MainWindowLoad);
                        // Closing is a CancelEventHandler. OnWindowClosing can set e.Cancel to
                        // true to keep the window open. Closed, the event raised after the window
                        // has actually gone, has no handler here.
                        MainWindow.Closing += new System.ComponentModel.CancelEventHandler(OnWindowClosing);
                        return;
                    }

                // Layout containers such as RootGrid, ViewBorder, ViewGrid and ToolbarGrid are
                // only stored and get no events. They get fields so that code can reach them, for
                // example to add children or change their size.
                case 14:
                    {
                        RootGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 15:
                    {
                        ViewBorder = (System.Windows.Controls.Border)target;
                        return;
                    }

                case 16:
                    {
                        ViewGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 17:
                    {
                        NewButton = (System.Windows.Controls.Button)target;
                        // NewButton raises RestartClick through Click, and Click also fires on
                        // keyboard activation with Space or Enter while the button has focus, not
                        // only on a mouse release over it.
                        NewButton.Click += new System.Windows.RoutedEventHandler(RestartClick);
                        return;
                    }

                case 18:
                    {
                        ToolbarGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 19:
                    {
                        // PreviewPort is a type of this program, not a WPF control. The element at
                        // this id must be a PreviewPort or a subclass of it, or the cast fails
                        // while the window loads.
                        Preview = (PreviewPort)target;
                        return;
                    }

                case 20:
                    {
                        RedoButton = (System.Windows.Controls.Button)target;
                        // This button's Click goes to RedoAction, and the next button's Click goes
                        // to UndoAction. The two ids are wired to different handlers and
                        // must not be swapped.
                        RedoButton.Click += new System.Windows.RoutedEventHandler(RedoAction);
                        return;
                    }

                case 21:
                    {
                        UndoButton = (System.Windows.Controls.Button)target;
                        UndoButton.Click += new System.Windows.RoutedEventHandler(UndoAction);
                        return;
                    }

                case 22:
                    {
                        OptionsButton = (System.Windows.Controls.Button)target;
                        OptionsButton.Click += new System.Windows.RoutedEventHandler(OpenOptionsDialog);
                        return;
                    }

                case 23:
                    {
                        // Setting IsChecked from code raises Checked and Unchecked just as a click
                        // does, so a programmatic toggle also runs OpenDerivativePanel or
                        // CloseDerivativePanel. Setting IsChecked to the value it already has
                        // raises neither event.
                        DerivativePanelToggle = (System.Windows.Controls.Primitives.ToggleButton)target;
                        DerivativePanelToggle.Checked += new System.Windows.RoutedEventHandler(OpenDerivativePanel);
                        DerivativePanelToggle.Unchecked += new System.Windows.RoutedEventHandler(CloseDerivativePanel);
                        return;
                    }

                case 24:
                    {
                        // ConversionPanelToggle follows the same pattern as the derivative toggle,
                        // with a separate handler for each state: ShowConversionPanel on Checked
                        // and HideConversionPanel on Unchecked.
                        ConversionPanelToggle = (System.Windows.Controls.Primitives.ToggleButton)target;
                        ConversionPanelToggle.Checked += new System.Windows.RoutedEventHandler(ShowConversionPanel);
                        ConversionPanelToggle.Unchecked += new System.Windows.RoutedEventHandler(HideConversionPanel);
                        return;
                    }

                case 25:
                    {
                        ViewToggleTop = (System.Windows.Controls.Primitives.ToggleButton)target;
                        // The Top, Front and Side toggles each select their own view on Checked,
                        // and all of them return to the perspective view on Unchecked. Unchecking
                        // any one of the three resets the view, whichever one was last checked.
                        ViewToggleTop.Checked += new System.Windows.RoutedEventHandler(ShowTopView);
                        ViewToggleTop.Unchecked += new System.Windows.RoutedEventHandler(ShowPerspectiveView);
                        return;
                    }

                case 26:
                    {
                        ViewToggleFront = (System.Windows.Controls.Primitives.ToggleButton)target;
                        ViewToggleFront.Checked += new System.Windows.RoutedEventHandler(ShowFrontView);
                        ViewToggleFront.Unchecked += new System.Windows.RoutedEventHandler(ShowPerspectiveView);
                        return;
                    }

                case 27:
                    {
                        ViewToggleSide = (System.Windows.Controls.Primitives.ToggleButton)target;
                        ViewToggleSide.Checked += new System.Windows.RoutedEventHandler(ShowSideView);
                        ViewToggleSide.Unchecked += new System.Windows.RoutedEventHandler(ShowPerspectiveView);
                        return;
                    }

                case 28:
                    {
                        // ValueChanged fires for every change of Value. That includes each step
                        // while the thumb is dragged and every assignment from code.
                        // RoutedPropertyChangedEventArgs<double> carries both OldValue and
                        // NewValue, so OnZoomSliderChanged can see the size of each step.
                        ZoomSlider = (System.Windows.Controls.Slider)target;
                        ZoomSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(OnZoomSliderChanged);
                        return;
                    }

                case 29:
                    {
                        OverlayCanvas = (System.Windows.Controls.Canvas)target;
                        return;
                    }

                case 30:
                    {
                        // LostFocus is a bubbling routed event. It therefore reaches
                        // CollapseOptionsWhenIdle when the expander itself loses focus and also
                        // when any focusable control inside it does, for example when moving from
                        // one check box inside it to another.
                        RenderOptionsExpander = (System.Windows.Controls.Expander)target;
                        RenderOptionsExpander.LostFocus += new System.Windows.RoutedEventHandler(CollapseOptionsWhenIdle);
                        return;
                    }

                case 31:
                    {
                        // Checked and Unchecked both go to ApplyRenderSettings, and so do the fin
                        // check box and the three fin-type radio buttons below. The handler gets
                        // the same delegate for every one of these events, so it has to read the
                        // controls' current state, or the sender, to know what changed.
                        ShadowsCheckBox = (System.Windows.Controls.CheckBox)target;
                        ShadowsCheckBox.Checked += new System.Windows.RoutedEventHandler(ApplyRenderSettings);
                        ShadowsCheckBox.Unchecked += new System.Windows.RoutedEventHandler(ApplyRenderSettings);
                        return;
                    }

                case 32:
                    {
                        FinsCheckBox = (System.Windows.Controls.CheckBox)target;
                        FinsCheckBox.Checked += new System.Windows.RoutedEventHandler(ApplyRenderSettings);
                        FinsCheckBox.Unchecked += new System.Windows.RoutedEventHandler(ApplyRenderSettings);
                        return;
                    }

                case 33:
                    {
                        // The fin-type radio buttons subscribe only Checked. When they share a
                        // group, checking one unchecks the one that was checked before, and only
                        // the newly checked button raises Checked. ApplyRenderSettings therefore
                        // runs once per switch from these three, while the two check boxes above
                        // raise it on both states.
                        FinTypeNoneRadio = (System.Windows.Controls.RadioButton)target;
                        FinTypeNoneRadio.Checked += new System.Windows.RoutedEventHandler(ApplyRenderSettings);
                        return;
                    }

                case 34:
                    {
                        FinTypeOneRadio = (System.Windows.Controls.RadioButton)target;
                        FinTypeOneRadio.Checked += new System.Windows.RoutedEventHandler(ApplyRenderSettings);
                        return;
                    }

                case 35:
                    {
                        FinTypeTwoRadio = (System.Windows.Controls.RadioButton)target;
                        FinTypeTwoRadio.Checked += new System.Windows.RoutedEventHandler(ApplyRenderSettings);
                        return;
                    }

                case 36:
                    {
                        // PositionCheckBox uses two handlers, ShowStatusText on Checked and
                        // HideStatusText on Unchecked. If the box were made three-state, setting
                        // it to null would raise Indeterminate, which has no handler here.
                        PositionCheckBox = (System.Windows.Controls.CheckBox)target;
                        PositionCheckBox.Checked += new System.Windows.RoutedEventHandler(ShowStatusText);
                        PositionCheckBox.Unchecked += new System.Windows.RoutedEventHandler(HideStatusText);
                        return;
                    }

                case 37:
                    {
                        // The checked state goes to SetEdgeModeUnspecified and the unchecked state
                        // to SetEdgeModeAliased. Swapping these two lines would invert what the
                        // check box does.
                        AntiAliasCheckBox = (System.Windows.Controls.CheckBox)target;
                        AntiAliasCheckBox.Checked += new System.Windows.RoutedEventHandler(SetEdgeModeUnspecified);
                        AntiAliasCheckBox.Unchecked += new System.Windows.RoutedEventHandler(SetEdgeModeAliased);
                        return;
                    }

                case 38:
                    {
                        ParameterGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 39:
                    {
                        SectionGroup = (System.Windows.Controls.GroupBox)target;
                        return;
                    }

                case 40:
                    {
                        // PreviewMouseDown tunnels from the ListBox down to the item, so
                        // BlockControlClick sees every button press on the list before an item
                        // handles it to change the selection. If it sets e.Handled, the selection
                        // does not change. SelectionChanged also fires when code changes the
                        // selection.
                        SectionList = (System.Windows.Controls.ListBox)target;
                        SectionList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(SectionList_SelectionChanged);
                        SectionList.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(BlockControlClick);
                        return;
                    }

                case 44:
                    {
                        AddSectionButton = (System.Windows.Controls.Button)target;
                        // The add and remove section buttons each have a single Click handler.
                        // Neither is wired to the list's selection, so any check that a section is
                        // selected must happen inside DeleteSection_Click itself.
                        AddSectionButton.Click += new System.Windows.RoutedEventHandler(AddSection_Click);
                        return;
                    }

                case 45:
                    {
                        RemoveSectionButton = (System.Windows.Controls.Button)target;
                        RemoveSectionButton.Click += new System.Windows.RoutedEventHandler(DeleteSection_Click);
                        return;
                    }

                case 46:
                    {
                        OpenButton = (System.Windows.Controls.Button)target;
                        // Open, Save and Export are plain Click handlers: LoadClick, SaveClick and
                        // ExportTrack. None of them is tied to another control's event, so they
                        // can fire at any time after loading.
                        OpenButton.Click += new System.Windows.RoutedEventHandler(LoadClick);
                        return;
                    }

                case 47:
                    {
                        SaveButton = (System.Windows.Controls.Button)target;
                        SaveButton.Click += new System.Windows.RoutedEventHandler(SaveClick);
                        return;
                    }

                case 48:
                    {
                        ExportButton = (System.Windows.Controls.Button)target;
                        ExportButton.Click += new System.Windows.RoutedEventHandler(ExportTrack);
                        return;
                    }

                case 49:
                    {
                        ParametersGroup = (System.Windows.Controls.GroupBox)target;
                        // The handler is named like a click handler but is attached to LostFocus,
                        // which bubbles. It runs whenever focus leaves ParametersGroup or any
                        // focusable control inside it.
                        ParametersGroup.LostFocus += new System.Windows.RoutedEventHandler(CollapseExpanders_Click);
                        return;
                    }

                case 50:
                    {
                        ParametersExpander = (System.Windows.Controls.Expander)target;
                        // ParametersExpander here and MultiExpander at id 69 each subscribe only
                        // Expanded. Collapsing either one, whether by the user or from code, runs
                        // no handler from this method.
                        ParametersExpander.Expanded += new System.Windows.RoutedEventHandler(CollapseMultiExpander);
                        return;
                    }

                case 51:
                    {
                        GravityPanel = (System.Windows.Controls.StackPanel)target;
                        return;
                    }

                case 52:
                    {
                        // The NumericUpDownMini inputs at ids 52 to 59 are only stored. No events
                        // are attached to them in this method, so anything that reacts to their
                        // values is not wired here.
                        LateralInput = (NumericUpDownMini)target;
                        return;
                    }

                case 53:
                    {
                        RollInput = (NumericUpDownMini)target;
                        return;
                    }

                case 54:
                    {
                        PitchInput = (NumericUpDownMini)target;
                        return;
                    }

                case 55:
                    {
                        GravityInput = (NumericUpDownMini)target;
                        return;
                    }

                case 56:
                    {
                        NormalInput = (NumericUpDownMini)target;
                        return;
                    }

                case 57:
                    {
                        SingleTimeInput = (NumericUpDownMini)target;
                        return;
                    }

                case 58:
                    {
                        MultiTimeInput = (NumericUpDownMini)target;
                        return;
                    }

                case 59:
                    {
                        MultiLoadInput = (NumericUpDownMini)target;
                        return;
                    }

                case 60:
                    {
                        // SingleValuesPanel groups the value and unit labels that follow at ids 61
                        // to 68. It gets a field so that code can reach the panel as a whole, for
                        // example to show or hide it.
                        SingleValuesPanel = (System.Windows.Controls.StackPanel)target;
                        return;
                    }

                case 61:
                    {
                        // The labels at ids 61 to 68 come in value and unit pairs for time, roll,
                        // normal and lateral. They are stored so that code can set their Content
                        // and have no events.
                        TimeValueLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 62:
                    {
                        TimeUnitLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 63:
                    {
                        RollValueLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 64:
                    {
                        RollUnitLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 65:
                    {
                        NormalValueLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 66:
                    {
                        NormalUnitLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 67:
                    {
                        LateralValueLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 68:
                    {
                        LateralUnitLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 69:
                    {
                        MultiExpander = (System.Windows.Controls.Expander)target;
                        MultiExpander.Expanded += new System.Windows.RoutedEventHandler(CollapseDetailsExpander);
                        return;
                    }

                case 70:
                    {
                        MultiPanel = (System.Windows.Controls.StackPanel)target;
                        return;
                    }

                case 71:
                    {
                        // TimeGroupLabel, RollGroupLabel and NormalGroupLabel in the multi panel
                        // are stored for code access only. There is no lateral counterpart among
                        // these three ids.
                        TimeGroupLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 72:
                    {
                        RollGroupLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 73:
                    {
                        NormalGroupLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 74:
                    {
                        StraightPanel = (System.Windows.Controls.StackPanel)target;
                        return;
                    }

                case 75:
                    {
                        DampingInput = (NumericUpDownMini)target;
                        return;
                    }

                case 76:
                    {
                        // DampingInput and GravityScaleInput in the straight panel are, like the
                        // other mini inputs, stored without any event subscription.
                        GravityScaleInput = (NumericUpDownMini)target;
                        return;
                    }

                case 77:
                    {
                        UnitsComboBox = (System.Windows.Controls.ComboBox)target;
                        // SelectionChanged can fire while the markup is still loading, as soon as
                        // a selected item is set in the markup. At that moment fields assigned for
                        // higher ids, such as TimeUnitCombo at id 85, may still be null for
                        // initialUnits_SelectionChanged.
                        UnitsComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(initialUnits_SelectionChanged);
                        return;
                    }

                case 78:
                    {
                        MainTabs = (System.Windows.Controls.TabControl)target;
                        // SelectionChanged is a bubbling routed event. Selection changes in
                        // ComboBoxes or ListBoxes inside the tabs also reach
                        // SectionKind_SelectionChanged unless they are marked handled first. The
                        // handler can tell a tab switch apart by checking whether e.OriginalSource
                        // is MainTabs.
                        MainTabs.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(SectionKind_SelectionChanged);
                        return;
                    }

                case 79:
                    {
                        // The tab items SingleTab (79), MultiTab (111), StraightTab (168) and
                        // CurvedTab (182) are stored without events. Switching tabs is reported
                        // only through MainTabs' SelectionChanged.
                        SingleTab = (System.Windows.Controls.TabItem)target;
                        return;
                    }

                case 80:
                    {
                        SectionTabGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 81:
                    {
                        // Each slider with three handlers splits its events as follows.
                        // ValueChanged fires for every intermediate value during a drag. The right
                        // press fires once when the right button goes down.
                        // PreviewMouseLeftButtonUp fires once on release, and the preview form is
                        // used because it tunnels and so arrives before the slider's thumb can
                        // mark the bubbling MouseLeftButtonUp as handled.
                        TimeSlider = (System.Windows.Controls.Slider)target;
                        TimeSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(TimeSlider_ValueChanged);
                        // A right press on the slider raises TimeReset_MouseDown on its own,
                        // separate from left-button dragging. It fires on press, not on release.
                        TimeSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(TimeReset_MouseDown);
                        TimeSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(TimeSlider_MouseUp);
                        return;
                    }

                case 82:
                    {
                        TimeSliderLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 83:
                    {
                        // TimeInput is cast to NumericUpDown, not NumericUpDownMini. Ids 83, 115,
                        // 172, 186, 194, 197, 203 and 204 use the full type and the other inputs
                        // use the mini one, so each markup element must use the type its case
                        // casts to.
                        TimeInput = (NumericUpDown)target;
                        return;
                    }

                case 84:
                    {
                        UnitLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 85:
                    {
                        TimeUnitCombo = (System.Windows.Controls.ComboBox)target;
                        TimeUnitCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(TimeUnit_SelectionChanged);
                        return;
                    }

                case 86:
                    {
                        TimeGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 87:
                    {
                        // ColumnDefinition is not a UIElement and raises no input events.
                        // LabelColumn, ValueColumn and UnitColumn are stored so that their Width
                        // can be changed from code.
                        LabelColumn = (System.Windows.Controls.ColumnDefinition)target;
                        return;
                    }

                case 88:
                    {
                        ValueColumn = (System.Windows.Controls.ColumnDefinition)target;
                        return;
                    }

                case 89:
                    {
                        UnitColumn = (System.Windows.Controls.ColumnDefinition)target;
                        return;
                    }

                case 90:
                    {
                        RollGroup = (System.Windows.Controls.GroupBox)target;
                        // MouseEnter and MouseLeave are direct events. They fire when the pointer
                        // crosses the group's own bounds, and moving between the group's children
                        // does not raise MouseLeave on the group. RollGroup drives the left pane,
                        // LateralGroup the right pane and NormalGroup the center pane.
                        RollGroup.MouseEnter += new System.Windows.Input.MouseEventHandler(ResizeLeftPaneOnDrag);
                        RollGroup.MouseLeave += new System.Windows.Input.MouseEventHandler(ResetLeftPaneWidth);
                        return;
                    }

                case 91:
                    {
                        RollSlider = (System.Windows.Controls.Slider)target;
                        // The three subscriptions are listed in a different order than
                        // TimeSlider's. Each line subscribes a different event, so this order has
                        // no effect on which handler runs first.
                        RollSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(RollSlider_ValueChanged);
                        RollSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(RollSlider_MouseUp);
                        RollSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(RollReset_MouseDown);
                        return;
                    }

                case 92:
                    {
                        RollInputMini = (NumericUpDownMini)target;
                        return;
                    }

                case 93:
                    {
                        RollLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 94:
                    {
                        RollUnitCombo = (System.Windows.Controls.ComboBox)target;
                        RollUnitCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(RollUnit_SelectionChanged);
                        return;
                    }

                case 95:
                    {
                        RollUnitItem = (System.Windows.Controls.ComboBoxItem)target;
                        // Picking an item that is already selected raises no SelectionChanged on
                        // the ComboBox, but this preview event still fires on every left press on
                        // the item. RollCurve_Click therefore runs even when the selection stays
                        // the same, and it runs before RollUnit_SelectionChanged when the
                        // selection does change.
                        RollUnitItem.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(RollCurve_Click);
                        return;
                    }

                case 96:
                    {
                        RollUnitText = (System.Windows.Controls.TextBlock)target;
                        return;
                    }

                case 97:
                    {
                        LateralGroup = (System.Windows.Controls.GroupBox)target;
                        LateralGroup.MouseEnter += new System.Windows.Input.MouseEventHandler(ResizeRightPaneOnDrag);
                        LateralGroup.MouseLeave += new System.Windows.Input.MouseEventHandler(ResetRightPaneWidth);
                        return;
                    }

                case 98:
                    {
                        LateralSlider = (System.Windows.Controls.Slider)target;
                        // LateralSlider follows the same three-event pattern as the roll and
                        // normal sliders, but its handlers are CommitPendingChange for release and
                        // AnimateFirstTrackValue for a right press.
                        LateralSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(LateralSlider_ValueChanged);
                        LateralSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(CommitPendingChange);
                        LateralSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(AnimateFirstTrackValue);
                        return;
                    }

                case 99:
                    {
                        LateralInputMini = (NumericUpDownMini)target;
                        return;
                    }

                case 100:
                    {
                        LateralLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 101:
                    {
                        LateralUnitCombo = (System.Windows.Controls.ComboBox)target;
                        // The lateral combo raises OnFirstEasingChanged, and its item at id 102
                        // raises ApplyFirstTransitionPreset on a left press, even when that item
                        // is already selected.
                        LateralUnitCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(OnFirstEasingChanged);
                        return;
                    }

                case 102:
                    {
                        LateralUnitItem = (System.Windows.Controls.ComboBoxItem)target;
                        LateralUnitItem.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ApplyFirstTransitionPreset);
                        return;
                    }

                case 103:
                    {
                        NormalGroup = (System.Windows.Controls.GroupBox)target;
                        NormalGroup.MouseEnter += new System.Windows.Input.MouseEventHandler(ResizeCenterPaneOnDrag);
                        NormalGroup.MouseLeave += new System.Windows.Input.MouseEventHandler(ResetCenterPaneWidth);
                        return;
                    }

                case 104:
                    {
                        NormalSlider = (System.Windows.Controls.Slider)target;
                        // NormalSlider uses NormalSlider_ValueChanged, NormalSlider_MouseUp and
                        // NormalReset_MouseDown. As with the other sliders, the release handler
                        // runs once per drag while ValueChanged runs at every step.
                        NormalSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(NormalSlider_ValueChanged);
                        NormalSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(NormalSlider_MouseUp);
                        NormalSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(NormalReset_MouseDown);
                        return;
                    }

                case 105:
                    {
                        NormalInputMini = (NumericUpDownMini)target;
                        return;
                    }

                case 106:
                    {
                        NormalLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 107:
                    {
                        NormalUnitCombo = (System.Windows.Controls.ComboBox)target;
                        NormalUnitCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(NormalUnit_SelectionChanged);
                        return;
                    }

                case 108:
                    {
                        NormalUnitItem = (System.Windows.Controls.ComboBoxItem)target;
                        // NormalCurve_Click runs on a left press on this item, before
                        // NormalUnit_SelectionChanged, and also when the item is already selected.
                        NormalUnitItem.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(NormalCurve_Click);
                        return;
                    }

                case 109:
                    {
                        NormalUnitText = (System.Windows.Controls.TextBlock)target;
                        return;
                    }

                case 110:
                    {
                        // NormalHintText is a TextBlock stored for code access, not a Label. Its
                        // text is set through Text, not Content.
                        NormalHintText = (System.Windows.Controls.TextBlock)target;
                        return;
                    }

                case 111:
                    {
                        MultiTab = (System.Windows.Controls.TabItem)target;
                        return;
                    }

                case 112:
                    {
                        MultiGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 113:
                    {
                        FirstPointSlider = (System.Windows.Controls.Slider)target;
                        // FirstPointSlider sends every value step to OnKeyframeValueChanged, a
                        // release to CommitAllTracks and a right press to AnimateTimeToFull.
                        FirstPointSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(OnKeyframeValueChanged);
                        FirstPointSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(CommitAllTracks);
                        FirstPointSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(AnimateTimeToFull);
                        return;
                    }

                case 114:
                    {
                        MultiTimeLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 115:
                    {
                        // FirstPointNumeric is a full NumericUpDown. No events are attached to it
                        // here, so keeping it in step with FirstPointSlider is not done in this
                        // method.
                        FirstPointNumeric = (NumericUpDown)target;
                        return;
                    }

                case 116:
                    {
                        MultiUnitLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 117:
                    {
                        CurveTypeCombo = (System.Windows.Controls.ComboBox)target;
                        // CurveTypeCombo's SelectionChanged goes to OnTrackSelectionChanged.
                        // Unless that handler marks the event handled, the event keeps bubbling to
                        // any ancestor selector, such as a TabControl around it.
                        CurveTypeCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(OnTrackSelectionChanged);
                        return;
                    }

                case 118:
                    {
                        MultiBorder = (System.Windows.Controls.Border)target;
                        return;
                    }

                case 119:
                    {
                        MultiLayoutGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 120:
                    {
                        MultiLabelColumn = (System.Windows.Controls.ColumnDefinition)target;
                        return;
                    }

                case 121:
                    {
                        MultiValueColumn = (System.Windows.Controls.ColumnDefinition)target;
                        return;
                    }

                case 122:
                    {
                        MultiUnitColumn = (System.Windows.Controls.ColumnDefinition)target;
                        return;
                    }

                case 123:
                    {
                        MultiRollGroup = (System.Windows.Controls.GroupBox)target;
                        // The three multi groups are wired as follows. MultiRollGroup (123) uses
                        // the outer-left pane and the First handlers. MultiNormalGroup (129) uses
                        // the outer-right pane and the Third handlers. MultiLateralGroup (135)
                        // uses the outer-center pane and the Second handlers. The id order is
                        // therefore First, Third, Second, not the order of the handler names.
                        MultiRollGroup.MouseEnter += new System.Windows.Input.MouseEventHandler(ResizeOuterLeftOnDrag);
                        MultiRollGroup.MouseLeave += new System.Windows.Input.MouseEventHandler(ResetOuterLeftWidth);
                        return;
                    }

                case 124:
                    {
                        MultiRollInput = (NumericUpDownMini)target;
                        return;
                    }

                case 125:
                    {
                        MultiRollSlider = (System.Windows.Controls.Slider)target;
                        // MultiRollSlider goes to the First roll handlers: OnFirstRollChanged for
                        // each value, AnimateFirstRoll on a right press and CommitFirstRoll on
                        // release.
                        MultiRollSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(OnFirstRollChanged);
                        MultiRollSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(AnimateFirstRoll);
                        MultiRollSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(CommitFirstRoll);
                        return;
                    }

                case 126:
                    {
                        MultiRollLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 127:
                    {
                        MultiRollUnitCombo = (System.Windows.Controls.ComboBox)target;
                        MultiRollUnitCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(OnFirstRollEasingChanged);
                        return;
                    }

                case 128:
                    {
                        MultiRollUnitItem = (System.Windows.Controls.ComboBoxItem)target;
                        // A left press on this item raises ApplyFirstTransition before
                        // OnFirstRollEasingChanged on the combo, and it fires even when the item
                        // is already selected.
                        MultiRollUnitItem.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ApplyFirstTransition);
                        return;
                    }

                case 129:
                    {
                        MultiNormalGroup = (System.Windows.Controls.GroupBox)target;
                        MultiNormalGroup.MouseEnter += new System.Windows.Input.MouseEventHandler(ResizeOuterRightOnDrag);
                        MultiNormalGroup.MouseLeave += new System.Windows.Input.MouseEventHandler(ResetOuterRightWidth);
                        return;
                    }

                case 130:
                    {
                        MultiNormalInput = (NumericUpDownMini)target;
                        return;
                    }

                case 131:
                    {
                        MultiNormalSlider = (System.Windows.Controls.Slider)target;
                        // MultiNormalSlider is wired to the Third roll handlers, not to Second.
                        MultiNormalSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(OnThirdRollChanged);
                        MultiNormalSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(CommitThirdRoll);
                        MultiNormalSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(AnimateThirdRoll);
                        return;
                    }

                case 132:
                    {
                        MultiNormalLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 133:
                    {
                        MultiNormalUnitCombo = (System.Windows.Controls.ComboBox)target;
                        MultiNormalUnitCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(OnThirdRollEasingChanged);
                        return;
                    }

                case 134:
                    {
                        MultiNormalUnitItem = (System.Windows.Controls.ComboBoxItem)target;
                        // ApplyThirdTransition pairs with the normal combo's
                        // OnThirdRollEasingChanged, following the same preview-then-selection
                        // order as the other combo items.
                        MultiNormalUnitItem.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ApplyThirdTransition);
                        return;
                    }

                case 135:
                    {
                        MultiLateralGroup = (System.Windows.Controls.GroupBox)target;
                        MultiLateralGroup.MouseEnter += new System.Windows.Input.MouseEventHandler(ResizeOuterCenterOnDrag);
                        MultiLateralGroup.MouseLeave += new System.Windows.Input.MouseEventHandler(ResetOuterCenterWidth);
                        return;
                    }

                case 136:
                    {
                        MultiLateralInput = (NumericUpDownMini)target;
                        return;
                    }

                case 137:
                    {
                        MultiLateralSlider = (System.Windows.Controls.Slider)target;
                        // MultiLateralSlider is wired to the Second roll handlers. Together with
                        // id 131 this completes the First, Third, Second mapping of the three
                        // multi groups.
                        MultiLateralSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(OnSecondRollChanged);
                        MultiLateralSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(AnimateSecondRoll);
                        MultiLateralSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(CommitSecondRoll);
                        return;
                    }

                case 138:
                    {
                        MultiLateralLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 139:
                    {
                        MultiLateralUnitCombo = (System.Windows.Controls.ComboBox)target;
                        MultiLateralUnitCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(OnSecondRollEasingChanged);
                        return;
                    }

                case 140:
                    {
                        MultiLateralUnitItem = (System.Windows.Controls.ComboBoxItem)target;
                        MultiLateralUnitItem.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ApplySecondTransition);
                        return;
                    }

                case 141:
                    {
                        // The three unit texts are connected together after all three multi
                        // groups, in the order roll (141), normal (142), lateral (143). They are
                        // stored only.
                        MultiRollUnitText = (System.Windows.Controls.TextBlock)target;
                        return;
                    }

                case 142:
                    {
                        MultiNormalUnitText = (System.Windows.Controls.TextBlock)target;
                        return;
                    }

                case 143:
                    {
                        MultiLateralUnitText = (System.Windows.Controls.TextBlock)target;
                        return;
                    }

                case 144:
                    {
                        ElementsGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 145:
                    {
                        ElementsScroll = (System.Windows.Controls.ScrollViewer)target;
                        // ElementsScroll is a ScrollViewer stored so that code can reach it, for
                        // example to change its scroll position. No events are attached.
                        return;
                    }

                case 146:
                    {
                        ElementsPanel = (System.Windows.Controls.StackPanel)target;
                        return;
                    }

                case 147:
                    {
                        FirstPointList = (System.Windows.Controls.ListBox)target;
                        // The preview left press tunnels to the list before the clicked item
                        // selects itself. SelectFirstTrackColor therefore runs while SelectedItem
                        // still holds the previous selection, and OnFirstKeyframeSelected runs
                        // afterwards with the new one.
                        FirstPointList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(OnFirstKeyframeSelected);
                        FirstPointList.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(SelectFirstTrackColor);
                        return;
                    }

                case 148:
                    {
                        MomentList = (System.Windows.Controls.ListBox)target;
                        // MomentList belongs to the Second track, with SyncKeyframeSelection and
                        // SelectSecondTrackColor. LoadList at id 149 belongs to the Third track.
                        // Each list's preview handler runs before its SelectionChanged handler.
                        MomentList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(SyncKeyframeSelection);
                        MomentList.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(SelectSecondTrackColor);
                        return;
                    }

                case 149:
                    {
                        LoadList = (System.Windows.Controls.ListBox)target;
                        LoadList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(OnThirdTrackSelected);
                        LoadList.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(SelectThirdTrackColor);
                        return;
                    }

                case 150:
                    {
                        ElementButtonsGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 151:
                    {
                        ForceButtonsPanel = (System.Windows.Controls.StackPanel)target;
                        return;
                    }

                case 152:
                    {
                        RemoveForceButton = (System.Windows.Controls.Button)target;
                        // RemoveForceButton, RemoveMomentButton and RemoveLoadButton are wired to the
                        // RemoveFirst/Second/ThirdTrackKeyframe handlers.
                        RemoveForceButton.Click += new System.Windows.RoutedEventHandler(RemoveFirstTrackKeyframe);
                        return;
                    }

                case 153:
                    {
                        RemoveMomentButton = (System.Windows.Controls.Button)target;
                        RemoveMomentButton.Click += new System.Windows.RoutedEventHandler(RemoveSecondTrackKeyframe);
                        return;
                    }

                case 154:
                    {
                        RemoveLoadButton = (System.Windows.Controls.Button)target;
                        RemoveLoadButton.Click += new System.Windows.RoutedEventHandler(RemoveThirdTrackKeyframe);
                        return;
                    }

                case 155:
                    {
                        LabelsPanel = (System.Windows.Controls.StackPanel)target;
                        return;
                    }

                case 156:
                    {
                        // ForceCountLabel, MomentCountLabel and LoadCountLabel match the First,
                        // Second and Third lists above. They are stored so that code can write
                        // their Content.
                        ForceCountLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 157:
                    {
                        MomentCountLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 158:
                    {
                        LoadCountLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 159:
                    {
                        ButtonsGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 160:
                    {
                        DeleteButtonsPanel = (System.Windows.Controls.StackPanel)target;
                        return;
                    }

                case 161:
                    {
                        AddForceButton = (System.Windows.Controls.Button)target;
                        // AddForceButton, AddMomentButton and AddLoadButton are wired to
                        // the AddFirst/Second/ThirdTrackKeyframe handlers.
                        AddForceButton.Click += new System.Windows.RoutedEventHandler(AddFirstTrackKeyframe);
                        return;
                    }

                case 162:
                    {
                        AddMomentButton = (System.Windows.Controls.Button)target;
                        AddMomentButton.Click += new System.Windows.RoutedEventHandler(AddSecondTrackKeyframe);
                        return;
                    }

                case 163:
                    {
                        AddLoadButton = (System.Windows.Controls.Button)target;
                        AddLoadButton.Click += new System.Windows.RoutedEventHandler(AddThirdTrackKeyframe);
                        return;
                    }

                case 164:
                    {
                        OptionsPanel = (System.Windows.Controls.StackPanel)target;
                        return;
                    }

                case 165:
                    {
                        FirstLockCheck = (System.Windows.Controls.CheckBox)target;
                        // The lock boxes map FirstLockCheck to First, MomentAutoCheck to Second
                        // and LoadAutoCheck to Third, with separate Locked and Unlocked handlers.
                        // Setting IsChecked from code runs these handlers too. A null IsChecked on
                        // a three-state box raises Indeterminate, which has no handler here.
                        FirstLockCheck.Checked += new System.Windows.RoutedEventHandler(OnFirstPointsLocked);
                        FirstLockCheck.Unchecked += new System.Windows.RoutedEventHandler(OnFirstPointsUnlocked);
                        return;
                    }

                case 166:
                    {
                        MomentAutoCheck = (System.Windows.Controls.CheckBox)target;
                        MomentAutoCheck.Checked += new System.Windows.RoutedEventHandler(OnSecondPointsLocked);
                        MomentAutoCheck.Unchecked += new System.Windows.RoutedEventHandler(OnSecondPointsUnlocked);
                        return;
                    }

                case 167:
                    {
                        LoadAutoCheck = (System.Windows.Controls.CheckBox)target;
                        LoadAutoCheck.Checked += new System.Windows.RoutedEventHandler(OnThirdPointsLocked);
                        LoadAutoCheck.Unchecked += new System.Windows.RoutedEventHandler(OnThirdPointsUnlocked);
                        return;
                    }

                case 168:
                    {
                        StraightTab = (System.Windows.Controls.TabItem)target;
                        return;
                    }

                case 169:
                    {
                        StraightGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 170:
                    {
                        StraightLengthSlider = (System.Windows.Controls.Slider)target;
                        // The straight length slider follows the three-event pattern:
                        // OnStraightLengthSliderChanged for each step, EndStraightLengthDrag on
                        // release and ResetStraightLength on a right press.
                        StraightLengthSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(OnStraightLengthSliderChanged);
                        StraightLengthSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(EndStraightLengthDrag);
                        StraightLengthSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(ResetStraightLength);
                        return;
                    }

                case 171:
                    {
                        StraightLengthLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 172:
                    {
                        StraightLengthInput = (NumericUpDown)target;
                        return;
                    }

                case 173:
                    {
                        StraightRollLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 174:
                    {
                        StraightRadioA = (System.Windows.Controls.RadioButton)target;
                        // Only Checked is wired for StraightRadioA and StraightRadioB, so locking
                        // goes through A and unlocking through B. Checking the radio that is
                        // already checked raises no event, so neither handler runs again.
                        StraightRadioA.Checked += new System.Windows.RoutedEventHandler(OnStraightSpeedLocked);
                        return;
                    }

                case 175:
                    {
                        StraightRadioB = (System.Windows.Controls.RadioButton)target;
                        StraightRadioB.Checked += new System.Windows.RoutedEventHandler(OnStraightSpeedUnlocked);
                        return;
                    }

                case 176:
                    {
                        StraightLeftInput = (NumericUpDownMini)target;
                        return;
                    }

                case 177:
                    {
                        StraightRollInput = (NumericUpDownMini)target;
                        return;
                    }

                case 178:
                    {
                        StraightRollSlider = (System.Windows.Controls.Slider)target;
                        // The straight roll slider splits its handlers the same way as the length
                        // slider: per step, release and right press.
                        StraightRollSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(OnStraightRollSliderChanged);
                        StraightRollSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(EndStraightRollDrag);
                        StraightRollSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(ResetStraightRoll);
                        return;
                    }

                case 179:
                    {
                        StraightTypeCombo = (System.Windows.Controls.ComboBox)target;
                        StraightTypeCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(OnStraightTypeChanged);
                        return;
                    }

                case 180:
                    {
                        StraightUnitItem = (System.Windows.Controls.ComboBoxItem)target;
                        // ResetStraightType runs on a left press on this item before
                        // OnStraightTypeChanged, and it runs even if the item is already selected.
                        StraightUnitItem.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ResetStraightType);
                        return;
                    }

                case 181:
                    {
                        StraightUnitText = (System.Windows.Controls.TextBlock)target;
                        return;
                    }

                case 182:
                    {
                        CurvedTab = (System.Windows.Controls.TabItem)target;
                        return;
                    }

                case 183:
                    {
                        CurvedGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 184:
                    {
                        CurveAngleSlider = (System.Windows.Controls.Slider)target;
                        // Each curved-section slider (ids 184, 192, 196, 201, 205 and 209) gets
                        // its own Changed, Reset and End handlers. Reset runs on a right press and
                        // End runs once on release. Only the subscription order differs from the
                        // straight sliders, which has no effect.
                        CurveAngleSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(OnCurveAngleSliderChanged);
                        CurveAngleSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(ResetCurveAngle);
                        CurveAngleSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(EndCurveAngleDrag);
                        return;
                    }

                case 185:
                    {
                        CurvedAngleLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 186:
                    {
                        CurveAngleNumeric = (NumericUpDown)target;
                        return;
                    }

                case 187:
                    {
                        CurvedInputLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 188:
                    {
                        CurvedRadioA = (System.Windows.Controls.RadioButton)target;
                        // As with the straight radios, CurvedRadioA locks and CurvedRadioB
                        // unlocks, each on Checked only.
                        CurvedRadioA.Checked += new System.Windows.RoutedEventHandler(OnCurveSpeedLocked);
                        return;
                    }

                case 189:
                    {
                        CurvedRadioB = (System.Windows.Controls.RadioButton)target;
                        CurvedRadioB.Checked += new System.Windows.RoutedEventHandler(OnCurveSpeedUnlocked);
                        return;
                    }

                case 190:
                    {
                        CurveSpeedMini = (NumericUpDownMini)target;
                        return;
                    }

                case 191:
                    {
                        CurvedRadiusGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 192:
                    {
                        CurveLeadInSlider = (System.Windows.Controls.Slider)target;
                        CurveLeadInSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(OnCurveLeadInSliderChanged);
                        CurveLeadInSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(ResetCurveLeadIn);
                        CurveLeadInSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(EndCurveLeadInDrag);
                        return;
                    }

                case 193:
                    {
                        CurvedInputAngleLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 194:
                    {
                        CurveLeadInNumeric = (NumericUpDown)target;
                        return;
                    }

                case 195:
                    {
                        CurvedOutputLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 196:
                    {
                        CurveLeadOutSlider = (System.Windows.Controls.Slider)target;
                        CurveLeadOutSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(OnCurveLeadOutSliderChanged);
                        CurveLeadOutSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(ResetCurveLeadOut);
                        CurveLeadOutSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(EndCurveLeadOutDrag);
                        return;
                    }

                case 197:
                    {
                        CurveLeadOutNumeric = (NumericUpDown)target;
                        return;
                    }

                case 198:
                    {
                        CurveLeadInTypeCombo = (System.Windows.Controls.ComboBox)target;
                        // The lead-in and lead-out type combos each have their own
                        // SelectionChanged handler. Either handler can fire while loading if a
                        // selection is set in the markup.
                        CurveLeadInTypeCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(OnCurveLeadInTypeChanged);
                        return;
                    }

                case 199:
                    {
                        CurveLeadOutTypeCombo = (System.Windows.Controls.ComboBox)target;
                        CurveLeadOutTypeCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(OnCurveLeadOutTypeChanged);
                        return;
                    }

                case 200:
                    {
                        // CurvedRadiusPanel is cast to Grid, so its markup element must be a Grid
                        // for loading to succeed.
                        CurvedRadiusPanel = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 201:
                    {
                        CurveRadiusSlider = (System.Windows.Controls.Slider)target;
                        CurveRadiusSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(OnCurveRadiusSliderChanged);
                        CurveRadiusSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(ResetCurveRadius);
                        CurveRadiusSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(EndCurveRadiusDrag);
                        return;
                    }

                case 202:
                    {
                        CurvedRadiusLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 203:
                    {
                        CurveRadiusNumeric = (NumericUpDown)target;
                        return;
                    }

                case 204:
                    {
                        // CurveDirectionNumeric is connected before its slider at id 205. Neither
                        // case reads the other's field, so the order has no effect here.
                        CurveDirectionNumeric = (NumericUpDown)target;
                        return;
                    }

                case 205:
                    {
                        CurveDirectionSlider = (System.Windows.Controls.Slider)target;
                        CurveDirectionSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(OnCurveDirectionSliderChanged);
                        CurveDirectionSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(ResetCurveDirection);
                        CurveDirectionSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(EndCurveDirectionDrag);
                        return;
                    }

                case 206:
                    {
                        CurvedRollGrid = (System.Windows.Controls.Grid)target;
                        return;
                    }

                case 207:
                    {
                        CurvedRollText = (System.Windows.Controls.TextBlock)target;
                        return;
                    }

                case 208:
                    {
                        CurveRollMini = (NumericUpDownMini)target;
                        return;
                    }

                case 209:
                    {
                        CurveRollSlider = (System.Windows.Controls.Slider)target;
                        CurveRollSlider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(OnCurveRollSliderChanged);
                        CurveRollSlider.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(ResetCurveRoll);
                        CurveRollSlider.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(EndCurveRollDrag);
                        return;
                    }

                case 210:
                    {
                        CurveRollTypeCombo = (System.Windows.Controls.ComboBox)target;
                        // CurveRollTypeCombo's changes go to OnCurveRollTypeChanged. Its item at
                        // id 211 raises OpenTimewarpTransition on a left press, before any
                        // selection change.
                        CurveRollTypeCombo.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(OnCurveRollTypeChanged);
                        return;
                    }

                case 211:
                    {
                        CurvedRollUnitItem = (System.Windows.Controls.ComboBoxItem)target;
                        CurvedRollUnitItem.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(OpenTimewarpTransition);
                        return;
                    }

                case 212:
                    {
                        CurvedRollLabel = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 213:
                    {
                        CurvedUnitLabelA = (System.Windows.Controls.Label)target;
                        return;
                    }

                case 214:
                    {
                        CurvedUnitLabelB = (System.Windows.Controls.Label)target;
                        // Label has no Click event, so a left-button release over it raises
                        // AdvancedTransition_Click. A release counts even if the press began
                        // elsewhere, unless another element holds mouse capture.
                        CurvedUnitLabelB.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(AdvancedTransition_Click);
                        return;
                    }

                case 215:
                    {
                        CurvedUnitTextA = (System.Windows.Controls.TextBlock)target;
                        return;
                    }

                case 216:
                    {
                        CurvedUnitTextB = (System.Windows.Controls.TextBlock)target;
                        return;
                    }

                // The default branch sets componentLoaded to true on every call whose id matches
                // no case above. That covers ids 2 to 13, 41 to 43 and anything above 216. It
                // happens whether that call comes before or after the listed ids are connected,
                // and it may happen more than once.
                default:
                    {
                        componentLoaded = true;
                        return;
                    }
            }
        }
    }
}
