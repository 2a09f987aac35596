using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;


/// <summary>
/// App
/// </summary>
public sealed class App : System.Windows.Application {
    
    private bool _contentLoaded;
    
    /// <summary>
    /// InitializeComponent
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void InitializeComponent() {
        if (_contentLoaded) {
            return;
        }
        _contentLoaded = true;
        this.StartupUri = new System.Uri("Window1.xaml", System.UriKind.Relative);
        
        #line 5 "..\..\App.xaml"
        System.Uri resourceLocater = new System.Uri("/newton2;component/app.xaml", System.UriKind.Relative);
        
        #line default
        #line hidden
        System.Windows.Application.LoadComponent(this, resourceLocater);
    }
    
    /// <summary>
    /// Application Entry Point.
    /// </summary>
    [System.STAThreadAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static void Main() {
        App app = new App();
        app.InitializeComponent();
        app.Run();
    }
}
