/*
 * Immutable label and value pair for one selectable choice.
 */
namespace Scaffold.Inspector
{
	public readonly struct ChoiceItem
	{
		public ChoiceItem(string label, object value)
		{
			Label = label;
			Value = value;
		}

		public string Label { get; }
		public object Value { get; }
	}
}
