/*
 * Event payload that carries one error message string, which handlers can read or replace.
 */
using System;

namespace Sytaro.Core
{
    public class ErrorMessageEventArgs : EventArgs
    {
        public ErrorMessageEventArgs(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; set; }
    }
}
