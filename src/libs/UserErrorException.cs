/*
 * Carries a message meant to be shown to the user as is, as UpdatePage does.
 */
using System;

namespace Jet.Exceptions
{
    /// <summary>
    /// ユーザーにそのまま表示するエラー
    /// </summary>
    public class UserErrorException : Exception
    {
        public UserErrorException(string message) : base(message)
        {
        }
    }
}
