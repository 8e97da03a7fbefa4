namespace EldaDex.TCU.PopupView
{
    /// <summary>
    /// Handle to a popup that shows a view model of type <typeparamref name="T"/>; the host decides
    /// how it is shown and closed.
    /// </summary>
    public abstract class PopupViewManager<T>
    {
        public abstract void Close();
    }
}
