namespace Assets.Scripts.Utils
{
    /// <summary>
    /// The button a MessageBox was closed with.
    /// </summary>
    public enum DialogResult
    {
        OK,
        Cancel,
        Yes,
        No,
    }
}
