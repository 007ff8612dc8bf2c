namespace TBL
{
	/// <summary>
	/// A table row with its key: Container maps each row by TBL_ID.
	/// </summary>
	public interface ITBL<T>
	{
		T TBL_ID { get; }
	}
}
