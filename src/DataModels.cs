namespace Zenbedex
{
    /// <summary>
    /// Envelope for server replies. The shown caller reads Data only when Ok is true and shows
    /// ErrorMessage otherwise.
    /// </summary>
    public class ResponseModel<T>
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:Zenbedex.ResponseModel`1"/> is ok.
        /// </summary>
        /// <value><c>true</c> if ok; otherwise, <c>false</c>.</value>
        public bool Ok { get; set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        public int Code { get; set; }

        public T Data { get; set; }
    }

    public class LoginInfo
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class FacebookToken
    {
        public string Token { get; set; }
    }
}
