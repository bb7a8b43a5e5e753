namespace SyveTo.Common.UI.Panes.UI
{
    /// <summary>
    /// A value held by reference, so equal texts stay distinct items (a typed number, a column).
    /// It shows as its value.
    /// </summary>
    public class Ref<T>
    {
        public T Value { get; set; }

        public Ref(T value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value?.ToString();
        }
    }
}
