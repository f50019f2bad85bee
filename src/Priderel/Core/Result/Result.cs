/*
 * Small success or failure values. The parameterless constructor makes a success, and the static
 * factories build failures, since IsSuccess and Message can only be set from this class or derived
 * ones.
 */
namespace Priderel.Core.Result
{
    /// <summary>
    /// Success or a failure with its message.
    /// </summary>
    public class Result
    {
        public Result()
        {
            IsSuccess = true;
        }

        public bool IsSuccess { get; protected set; }
        public string Message { get; protected set; }
        public bool IsCompromisedSuccess { get; set; }

        public static Result Success()
        {
            return new Result();
        }

        public static Result Failure(string message)
        {
            return new Result { IsSuccess = false, Message = message };
        }
    }

    /// <summary>
    /// A result carrying content; a new one is a success.
    /// </summary>
    public class Result<T> : Result
    {
        public T Content { get; set; }

        public static Result<T> Success(T content)
        {
            return new Result<T> { Content = content };
        }

        /// <summary>
        /// Hides the base Failure so that Result&lt;T&gt;.Failure returns the typed result, with
        /// Content left at its default.
        /// </summary>
        public new static Result<T> Failure(string message)
        {
            return new Result<T> { IsSuccess = false, Message = message };
        }

        /// <summary>
        /// A null result converts to false, so callers can write if (result) without a separate
        /// null check.
        /// </summary>
        public static implicit operator bool(Result<T> result)
        {
            return result != null && result.IsSuccess;
        }
    }
}
