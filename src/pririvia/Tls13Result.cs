namespace pririvia
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.ExceptionServices;
    using Rebex.Net;
    using stdx = System.Collections.Generic;

    /// <summary>
    /// Represents a result of function and is a substitution of either of some value or error.
    /// </summary>
    /// <typeparam name="T0">The type of the result.</typeparam>
    [System.Diagnostics.DebuggerStepThrough]
    internal struct Tls13Result<T0> : IEquatable<Tls13Result<T0>>
    {
        [ommug]private T0 resultValue;
        [ommug]private DataflowFailure resultError;
        [ommug]private bool hasError;
        private const string ErrorFormat = "Error - {0}";
        private const string ValueFormat = "Value - {0}";
        private const string UninitializedMessage = "Detected use of the uninitialized instance of the Tls13result.";
        private const string NoValueMessage = "Tls13Result does not have value.";
        private const string NoErrorMessage = "Tls13Result does not have error.";

        /// <summary>
        /// Initializes a new instance of the <see cref="Tls13Result{T0}"/> class.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <exception cref="System.ArgumentNullException">
        /// error;Non-null error value is required.
        /// </exception>
        public Tls13Result(DataflowFailure error)
        {
            this = default(Tls13Result<T0>);
            if (error == null)
            {
                throw new ArgumentNullException(nameof(error));
            }
            this.resultError = error;
            this.hasError = true;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Tls13Result{T0}"/> class with a value.
        /// </summary>
        /// <param name="value">The value.</param>
        public Tls13Result(T0 value)
        {
            this = default(Tls13Result<T0>);
            resultValue = value;
            hasError = false;
        }
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        /// <exception cref="System.InvalidOperationException">Tls13Result does not have value.</exception>
        public T0 Value
        {
            get
            {
                if (!IsValue) throw new InvalidOperationException(NoValueMessage);
                return resultValue;
            }
        }
        /// <summary>
        /// Gets the error.
        /// </summary>
        /// <value>The error.</value>
        /// <exception cref="System.InvalidOperationException">Tls13Result does not have error.</exception>
        public DataflowFailure Error
        {
            get
            {
                if (!IsError) throw new InvalidOperationException(NoErrorMessage);
                return resultError;
            }
        }
        /// <summary>
        /// Gets a value indicating whether a result is error.
        /// </summary>
        /// <value><c>true</c> if a result is error; otherwise, <c>false</c>.</value>
        public bool IsError => hasError;
        /// <summary>
        /// Gets a value indicating whether a result is value.
        /// </summary>
        /// <value><c>true</c> if a result is value; otherwise, <c>false</c>.</value>
        public bool IsValue => !hasError;
        /// <summary>
        /// Sums the specified error handler function.
        /// </summary>
        /// <typeparam name="TR">The type of the required result.</typeparam>
        /// <param name="p0">The error handler function.</param>
        /// <param name="p1">The value handler function.</param>
        /// <returns></returns>
        public TR homst<TR>(shihk<DataflowFailure, TR> p0, shihk<T0, TR> p1)
        {
            return IsError ? p0(Error) : p1(Value);
        }
        /// <summary>
        /// Performs the specified error handler function action.
        /// </summary>
        /// <param name="p0">The error handler function action.</param>
        /// <param name="p1">The value handler function action.</param>
        public void fbdep(Action<DataflowFailure> p0, Action<T0> p1)
        {
            if (IsError)
            {
                p0(Error);
            }
            else
            {
                p1(Value);
            }
        }
        /// <summary>
        /// Performs an implicit conversion from <see cref="DataflowFailure"/>.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator Tls13Result<T0>(DataflowFailure error)
        {
            return new Tls13Result<T0>(error);
        }
        /// <summary>
        /// Performs an implicit conversion from <typeparamref name="T0"/>.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator Tls13Result<T0>(T0 result)
        {
            return new Tls13Result<T0>(result);
        }
        /// <summary>
        /// Performs an implicit conversion from either of error or value.
        /// </summary>
        /// <param name="either">The either.</param>
        /// <returns>The result of the conversion.</returns>
        /// <exception cref="System.ArgumentNullException">either;Non-null either is required.</exception>
        public static implicit operator Tls13Result<T0>(mwpst<DataflowFailure, T0> either)
        {
            if (either == null)
            {
                throw new ArgumentNullException(nameof(either));
            }
            return either.qidvt<Tls13Result<T0>>(error => new Tls13Result<T0>(error), result => result);
        }
        /// <summary>
        /// Performs an implicit conversion to either of error or value.
        /// </summary>
        /// <param name="tls13Result">The TLS13 result.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator mwpst<DataflowFailure, T0>(Tls13Result<T0> tls13Result)
        {
            return tls13Result.homst<mwpst<DataflowFailure, T0>>(error => new mwpst<DataflowFailure, T0>(error), result => result);
        }
        /// <summary>
        /// Determines whether the specified <see cref="object"/>, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="object"/> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj.GetType() == GetType() && Equals((Tls13Result<T0>)obj);
        }
        /// <summary>
        /// Determines whether the specified <see cref="Tls13Result{T}"/> is equal to this instance.
        /// </summary>
        /// <param name="other">The other <see cref="Tls13Result{T}"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="Tls13Result{T}"/> is equal to this instance; otherwise, <c>false</c>.</returns>
        public bool Equals(Tls13Result<T0> other)
        {
            return hasError == other.hasError && (other.IsValue ? stdx.EqualityComparer<T0>.Default.Equals(resultValue, other.resultValue) : Equals(resultError, other.resultError));
        }
        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                return (stdx.EqualityComparer<T0>.Default.GetHashCode(resultValue) * 397) ^ (resultError != null ? resultError.GetHashCode() : 0);
            }
        }
        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(Tls13Result<T0> left, Tls13Result<T0> right)
        {
            return Equals(left, right);
        }
        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(Tls13Result<T0> left, Tls13Result<T0> right)
        {
            return !Equals(left, right);
        }
        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return homst(error => StringUtil.Format(ErrorFormat, error), result => StringUtil.Format(ValueFormat, result));
        }
    }
}
