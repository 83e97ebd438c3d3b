/*
 * Exception types for validation: a base exception that carries an optional error code next to its
 * message, and a duplicate-name subtype that passes both through.
 */
using System;

namespace TrackIT.Validation
{
    public class DuplicateAssetNameException : CustomException
    {
        public DuplicateAssetNameException()
            : base()
        { }

        public DuplicateAssetNameException(string message, string errorCode)
            : base(message, errorCode)
        {
        }
    }

    public class CustomException : Exception
    {
        /// <summary>
        /// Null unless a code is passed to the message constructor.
        /// </summary>
        public string ErrorCode { get; set; }

        public CustomException()
            : base()
        { }

        public CustomException(string message, string errorCode = null)
            : base(message)
        {
            this.ErrorCode = errorCode;
        }
    }
}
