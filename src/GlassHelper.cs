/*
 * Gives a WPF window a glass-style frame through the Desktop Window Manager when composition is on
 * and GlassEnabled is set, and gives it a solid system brush otherwise. Both ApplyGlassEffect
 * overloads clear the backgrounds so the frame shows through, extend the frame, and return the
 * window handle, or IntPtr.Zero when glass was not applied.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

internal sealed class GlassHelper
{
    /// <summary>
    /// Process-wide switch read on each call; while it stays false every call takes the solid-brush
    /// branch.
    /// </summary>
    public static bool GlassEnabled = false;

    [DllImport("DwmApi.dll", EntryPoint="DwmExtendFrameIntoClientArea")]
    public static extern int DwmExtendFrameIntoClientArea(IntPtr hwnd, ref Margins margins);
    /// <summary>
    /// PreserveSig=false makes interop turn a failing HRESULT into an exception and return the
    /// function's out value as the bool.
    /// </summary>
    [DllImport("DwmApi.dll", EntryPoint="DwmIsCompositionEnabled", PreserveSig=false)]
    public static extern bool DwmIsCompositionEnabled();
    public static IntPtr ApplyGlassEffect(Window window, ref Border border)
    {
        IntPtr handle = IntPtr.Zero;
        // If DwmApi.dll cannot be loaded, the catch gives a plain window brush and forces the
        // border fully opaque.
        try
        {
            if (DwmIsCompositionEnabled() && GlassEnabled)
            {
                window.Background = null;
                // The window's native handle must already exist here, since the HwndSource found
                // from it is used without a check.
                handle = new WindowInteropHelper(window).Handle;
                System.Windows.Interop.HwndSource source = HwndSource.FromHwnd(handle);
                // The WPF background and the composition target's clear colour are both made fully
                // transparent so the extended frame can show through the client area.
                source.CompositionTarget.BackgroundColor = System.Windows.Media.Color.FromArgb(0, 0, 0, 0);
                Graphics graphics = Graphics.FromHwnd(handle);
                float dpiX = graphics.DpiX;
                float dpiY = graphics.DpiY;
                graphics.Dispose();
                Margins margins = new Margins();
                margins.Left = -8;
                margins.Top = 8;
                margins.Right = 8;
                margins.Bottom = 8;
                DwmExtendFrameIntoClientArea(source.Handle, ref margins);
            }
            else
            {
                window.Background = System.Windows.SystemColors.ControlDarkBrush;
            }
        }
        catch (DllNotFoundException)
        {
            window.Background = System.Windows.SystemColors.WindowBrush;
            border.Opacity = 1.0;
        }
        return handle;
    }

    public static IntPtr ApplyGlassEffect(Window window)
    {
        IntPtr handle = IntPtr.Zero;
        try
        {
            if (DwmIsCompositionEnabled() && GlassEnabled)
            {
                window.Background = System.Windows.Media.Brushes.Transparent;
                handle = new WindowInteropHelper(window).Handle;
                System.Windows.Interop.HwndSource source = HwndSource.FromHwnd(handle);
                source.CompositionTarget.BackgroundColor = System.Windows.Media.Color.FromArgb(0, 0, 0, 0);
                Graphics graphics = Graphics.FromHwnd(handle);
                float dpiX = graphics.DpiX;
                float dpiY = graphics.DpiY;
                graphics.Dispose();
                Margins margins = new Margins();
                margins.Left = -8;
                margins.Top = 8;
                margins.Right = 8;
                margins.Bottom = 8;
                DwmExtendFrameIntoClientArea(source.Handle, ref margins);
            }
            else
            {
                window.Background = System.Windows.SystemColors.ControlBrush;
            }
        }
        catch (DllNotFoundException)
        {
            window.Background = System.Windows.SystemColors.WindowBrush;
        }
        return handle;
    }
}
