/*
 * Wraps several exceptions in one. The constructor keeps a read-only copy of the non-null entries,
 * and ToString prints the base text followed by each inner exception.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Loxodon.Framework
{
	public class AggregateException : System.Exception
	{
		private ReadOnlyCollection<System.Exception> innerExceptions;

		/// <summary>
		/// Uses an empty message and defers all checks and filtering to the two-argument
		/// constructor.
		/// </summary>
		public AggregateException (IList<System.Exception> innerExceptions) : this("", innerExceptions)
		{

		}

		public AggregateException (string message,IList<System.Exception> innerExceptions) : base(message)
		{
			if (innerExceptions == null)
				throw new ArgumentNullException("innerExceptions");

			// Null entries are dropped, so InnerExceptions can be shorter than the input or empty.
			// Because the entries go into a new list, later edits to the caller's list do not show
			// up here.
			List<System.Exception> list = new List<System.Exception> ();
			for (int i = 0; i < innerExceptions.Count; i++) {
				System.Exception item = innerExceptions [i];
				if (item == null)
					continue;

				list.Add (item);
			}

			this.innerExceptions = list.AsReadOnly ();
		}

		public ReadOnlyCollection<System.Exception> InnerExceptions {
			get {
				return innerExceptions;
			}
		}

		public override string ToString ()
		{
			StringBuilder builder = new StringBuilder ();
			builder.Append (base.ToString ()).Append (Environment.NewLine);
			for (int i = 0; i < innerExceptions.Count; i++) {
				// Each inner exception's text is wrapped in line breaks, so consecutive entries
				// are separated by a blank line.
				builder.Append (Environment.NewLine).Append (innerExceptions [i].ToString ()).Append (Environment.NewLine);
			}
			return builder.ToString ();
		}
	}
}
