namespace Veldatix.Base.App.Model.Enums
{
    public enum LoginCheckStatus
    {
        /// <summary>
        /// Default - not set or by mistake
        /// </summary>
        None,
        /// <summary>
        /// Could not get in touch with the authentication server (IS4)
        /// </summary>
        NoInternetConnection,
        /// <summary>
        /// The user is not logged in
        /// </summary>
        Invalid,
        /// <summary>
        /// The refresh token still checks out
        /// </summary>
        Valid,
        /// <summary>
        /// Same value as Valid, so the two compare equal and cannot be told apart.
        /// </summary>
        CompleteAuthorization = Valid

    }
}
