namespace ZendaRo.Services
{
    /// <summary>Encapsulates a result of a service call.</summary>
    public class Result
    {
        /// <summary>Arbitrary overspecified result.</summary>
        protected Result()
        {
        }

        /// <summary>Result with optional error attached.</summary>
        /// <param name="error">Optional result error.</param>
        protected Result(string error)
        {
            this.Error = error;
        }

        /// <summary>True if result has an error.</summary>
        public bool IsError => Error != null;

        /// <summary>True if there is no error.</summary>
        public bool IsSuccess => !this.IsError;

        /// <summary>Error text of the result.</summary>
        public string Error { get; }

        public override string ToString()
        {
            return "Result: " + this.ResultString;
        }

        /// <summary>
        /// Example: an error "timeout" renders as "Result: ERROR (timeout)".
        /// </summary>
        protected string ResultString => this.IsError ? $"ERROR ({this.Error})" : "OK";
    }
}
