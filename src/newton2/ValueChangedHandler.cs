namespace newton2
{
    /// <summary>
    /// Handlers receive the source as sender and the change details in ValueChangedEventArgs.
    /// </summary>
    public delegate void ValueChangedHandler(object sender, ValueChangedEventArgs e);
}
