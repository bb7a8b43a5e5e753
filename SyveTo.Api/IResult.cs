namespace SyveTo.Api {
	/// <summary>
	/// A call that is started by the caller and can be aborted.
	/// </summary>
	public interface IResult<T> {
		T Start();
		void Abort();
	}
}
