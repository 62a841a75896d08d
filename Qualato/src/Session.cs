namespace Qualato
{
    ///<summary>
    ///Whole app should have access to the session, so made this a static class.
    ///</summary>
    public static class Session
    {
        /// <summary>
        /// The setters are internal, so only this assembly can change the session. Token starts
        /// null and UserId starts at 0.
        /// </summary>
        public static string Token { get; internal set; }
        public static int UserId { get; internal set; }
        public static Models.UserDataModel UserData { get; internal set; }
    }
}
