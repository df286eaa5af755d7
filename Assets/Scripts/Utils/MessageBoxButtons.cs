namespace Assets.Scripts.Utils
{
    /// <summary>
    /// The buttons a MessageBox shows.
    /// </summary>
    public enum MessageBoxButtons
    {
        OK,
        OKCancel,
        YesNo,
    }
}
