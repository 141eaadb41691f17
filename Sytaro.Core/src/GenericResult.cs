/*
 * Models an operation's outcome as a success flag plus a sequence of error strings. Constructors
 * that take errors always mark failure and substitute one placeholder entry when given null. The
 * bool constructor sets the flag directly with an empty error list.
 */
using System.Collections.Generic;

namespace Sytaro.Core
{
    [System.Serializable]
    public class GenericResult
    {
        public GenericResult(params string[] errors)
            : this((IEnumerable<string>)errors)
        { }

        public GenericResult(IEnumerable<string> errors)
        {
            // Only null gets the placeholder, so Failed() with no arguments yields a failure whose
            // Errors is empty.
            if (errors == null)
            {
                errors = new[] { "Resources.DefaultError" };
            }
            Succeeded = false;
            Errors = errors;
        }

        public GenericResult(bool success)
        {
            Succeeded = success;
            Errors = new string[] { };
        }

        public bool Succeeded { get; private set; }

        public IEnumerable<string> Errors { get; private set; }


        /// <summary>
        /// Success is one shared instance; its private setters keep callers from altering it.
        /// </summary>
        private static readonly GenericResult _success = new GenericResult(true);
        public static GenericResult Success { get { return _success; } }

        public static GenericResult Failed(params string[] errors)
        {
            return new GenericResult(errors);
        }
    }
}
