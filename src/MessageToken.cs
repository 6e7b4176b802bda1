namespace Metroclass
{

    /// <summary>
    /// Tokens for the messages exchanged between the ViewModels
    /// </summary>
    public enum MessageToken
    {
        /// <summary>
        /// Messages are matched by token, so reordering or renaming changes which listeners receive
        /// them.
        /// </summary>
        AppBarAction,
        NavigationAction,
        ListBoxAction,
        ListBoxEditAction
    }
}
