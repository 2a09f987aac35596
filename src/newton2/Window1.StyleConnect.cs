/*
 * Attaches this window's event handlers to elements that WPF builds from styles and templates, so
 * each one is wired up only when it is created. WPF calls Connect with a connection id and the new
 * object, and the id alone decides which events get which handlers. Ids 2–13 form three matching
 * groups, one for each curve: a point style with drag handlers, a context menu, and two menu items
 * that insert a keyframe before or after. Ids 41–43 repeat the menu pattern for sections.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using newton2;


namespace newton2 {
    /// <summary>
    /// Window1
    /// </summary>
    public sealed partial class Window1 : System.Windows.Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {

        /// <summary>
        /// Each case casts target to the type its id expects, so passing the wrong object for an id
        /// throws InvalidCastException instead of failing silently.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
        // Every case returns at once, so an id only ever wires its own target, and one call never
        // handles two ids.
        switch (connectionId)
        {
        // EventSetters are added to the Style rather than to one element, so every point that uses
        // this style gets the same three handlers. The style must not be sealed yet, because a
        // sealed Style rejects changes to Setters.
        case 2:
        System.Windows.EventSetter Typed1;
        Typed1 = new System.Windows.EventSetter();
        Typed1.Event = System.Windows.UIElement.MouseMoveEvent;
        Typed1.Handler = new System.Windows.Input.MouseEventHandler(this.DragFirstPoint);
        ((System.Windows.Style)(target)).Setters.Add(Typed1);
        System.Windows.EventSetter Typed2;
        Typed2 = new System.Windows.EventSetter();
        // The Preview (tunneling) form of the button-down event reaches the point before its child
        // elements do, so a drag can start even if a child marks the bubbling MouseLeftButtonDown
        // as handled.
        Typed2.Event = System.Windows.UIElement.PreviewMouseLeftButtonDownEvent;
        Typed2.Handler = new System.Windows.Input.MouseButtonEventHandler(this.BeginPointDrag);
        ((System.Windows.Style)(target)).Setters.Add(Typed2);
        System.Windows.EventSetter Typed3;
        Typed3 = new System.Windows.EventSetter();
        // The drag ends on the bubbling button-up event. BeginPointDrag and EndPointDrag are
        // shared by all three point styles, so any change to them affects every curve.
        Typed3.Event = System.Windows.UIElement.MouseLeftButtonUpEvent;
        Typed3.Handler = new System.Windows.Input.MouseButtonEventHandler(this.EndPointDrag);
        ((System.Windows.Style)(target)).Setters.Add(Typed3);
        return;
        // Closing this context menu refreshes the section list, whether or not an item was picked.
        case 3:
        ((System.Windows.Controls.ContextMenu)(target)).Closed += new System.Windows.RoutedEventHandler(this.RefreshSectionList);
        return;
        // Ids 4 and 5 are the before and after choices for the first curve; the second and third
        // curves follow the same pattern with ids 8–9 and 12–13.
        case 4:
        ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.InsertFirstKeyframeBefore);
        return;
        case 5:
        ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.InsertFirstKeyframeAfter);
        return;
        // Matches case 2 except for the MouseMove handler. That handler is the only per-curve
        // part, so a new curve needs its own drag method and the two shared handlers.
        case 6:
        System.Windows.EventSetter Typed4;
        Typed4 = new System.Windows.EventSetter();
        Typed4.Event = System.Windows.UIElement.MouseMoveEvent;
        Typed4.Handler = new System.Windows.Input.MouseEventHandler(this.DragSecondPoint);
        ((System.Windows.Style)(target)).Setters.Add(Typed4);
        System.Windows.EventSetter Typed5;
        Typed5 = new System.Windows.EventSetter();
        Typed5.Event = System.Windows.UIElement.PreviewMouseLeftButtonDownEvent;
        Typed5.Handler = new System.Windows.Input.MouseButtonEventHandler(this.BeginPointDrag);
        ((System.Windows.Style)(target)).Setters.Add(Typed5);
        System.Windows.EventSetter Typed6;
        Typed6 = new System.Windows.EventSetter();
        Typed6.Event = System.Windows.UIElement.MouseLeftButtonUpEvent;
        Typed6.Handler = new System.Windows.Input.MouseButtonEventHandler(this.EndPointDrag);
        ((System.Windows.Style)(target)).Setters.Add(Typed6);
        return;
        case 7:
        ((System.Windows.Controls.ContextMenu)(target)).Closed += new System.Windows.RoutedEventHandler(this.RefreshSectionList);
        return;
        case 8:
        ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.InsertSecondKeyframeBefore);
        return;
        case 9:
        ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.InsertSecondKeyframeAfter);
        return;
        // Third-curve point style: DragThirdPoint handles movement, and the same shared handlers
        // start and end the drag.
        case 10:
        System.Windows.EventSetter Typed7;
        Typed7 = new System.Windows.EventSetter();
        Typed7.Event = System.Windows.UIElement.MouseMoveEvent;
        Typed7.Handler = new System.Windows.Input.MouseEventHandler(this.DragThirdPoint);
        ((System.Windows.Style)(target)).Setters.Add(Typed7);
        System.Windows.EventSetter Typed8;
        Typed8 = new System.Windows.EventSetter();
        Typed8.Event = System.Windows.UIElement.PreviewMouseLeftButtonDownEvent;
        Typed8.Handler = new System.Windows.Input.MouseButtonEventHandler(this.BeginPointDrag);
        ((System.Windows.Style)(target)).Setters.Add(Typed8);
        System.Windows.EventSetter Typed9;
        Typed9 = new System.Windows.EventSetter();
        Typed9.Event = System.Windows.UIElement.MouseLeftButtonUpEvent;
        Typed9.Handler = new System.Windows.Input.MouseButtonEventHandler(this.EndPointDrag);
        ((System.Windows.Style)(target)).Setters.Add(Typed9);
        return;
        case 11:
        ((System.Windows.Controls.ContextMenu)(target)).Closed += new System.Windows.RoutedEventHandler(this.RefreshSectionList);
        return;
        case 12:
        ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.InsertThirdKeyframeBefore);
        return;
        case 13:
        ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.InsertThirdKeyframeAfter);
        return;
        // Ids 41–43 set up the section context menu: refresh on close, then insert a section
        // before or after.
        case 41:
        ((System.Windows.Controls.ContextMenu)(target)).Closed += new System.Windows.RoutedEventHandler(this.RefreshSectionList);
        return;
        case 42:
        ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.InsertSectionBefore);
        return;
        case 43:
        ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.InsertSectionAfter);
        return;
        // Any id not listed, including ids wired elsewhere, is ignored here.
        default:
        return;
        }
        }
    }
}
