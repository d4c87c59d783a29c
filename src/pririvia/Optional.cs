using System;
using System.Collections.Generic;

namespace pririvia
{
	/// <summary>
	/// A value that may be absent. A null reference converts to the absent value.
	/// </summary>
	internal struct Optional<T>
	{
		/// <summary>
		/// The absent value.
		/// </summary>
		public static readonly Optional<T> None = default(Optional<T>);

		private readonly T value;
		private readonly bool present;

		public Optional(T value)
		{
			this.value = value;
			this.present = value != null;
		}

		public static implicit operator Optional<T>(T value)
		{
			return new Optional<T>(value);
		}

		/// <summary>
		/// Gets whether a value is present.
		/// </summary>
		public bool HasValue
		{
			get { return this.present; }
		}

		/// <summary>
		/// Gets whether no value is present.
		/// </summary>
		public bool IsEmpty
		{
			get { return !this.present; }
		}

		/// <summary>
		/// Returns the value; throws when none is present.
		/// </summary>
		public T GetValue()
		{
			if (!this.present)
				throw new InvalidOperationException("No value is present.");
			return this.value;
		}

		/// <summary>
		/// Returns the value, or the given default when none is present.
		/// </summary>
		public T oqxwy(T defaultValue)
		{
			return this.present ? this.value : defaultValue;
		}

		/// <summary>
		/// Runs the action for the value, or the other action when none is present.
		/// </summary>
		public void allxi(Action<T> some, Action none)
		{
			if (this.present)
				some(this.value);
			else
				none();
		}

		/// <summary>
		/// Returns the value, or what the factory makes when none is present.
		/// </summary>
		public T gltzr(Func<T> factory)
		{
			return this.present ? this.value : factory();
		}

		/// <summary>
		/// Returns this when a value is present, else what the factory makes.
		/// </summary>
		public Optional<T> vxgwc(Func<Optional<T>> factory)
		{
			return this.present ? this : factory();
		}

		/// <summary>
		/// Maps the value with <paramref name="some"/>, or calls <paramref name="none"/> when none is present.
		/// </summary>
		public TResult xsyee<TResult>(Func<T, TResult> some, Func<TResult> none)
		{
			return this.present ? some(this.value) : none();
		}

		/// <summary>
		/// Tells whether both are absent, or both hold equal values.
		/// </summary>
		public bool xxpdn(Optional<T> other)
		{
			if (this.present != other.present)
				return false;
			return !this.present || EqualityComparer<T>.Default.Equals(this.value, other.value);
		}
	}
}
