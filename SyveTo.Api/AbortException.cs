/*
 * Signals an aborted request to completion callbacks, optionally wrapping the error raised while
 * aborting.
 */
namespace SyveTo.Api {
	using System;
	public class AbortException : Exception {
		public AbortException() : base("thread is Abborted") { }
		public AbortException(Exception innerException) : base("thread is Abborted", innerException) { }
	}
}
