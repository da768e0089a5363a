namespace AlvoVo
{
    public enum RegistrationCodeQualifier
    {
        /// <summary>This e-mail is already activated for the product.</summary>
        Okay,
        /// <summary>Request taken: a mail with the activation link goes out.</summary>
        Valid,
        /// <summary>No answer from the server.</summary>
        NeedInternetAccess,
        /// <summary>Anything else.</summary>
        Invalid
    }
}
