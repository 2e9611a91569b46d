namespace Alvovio.Diag.Document.FlowDocUi3
{
	/// <summary>
	/// Turns a document Element into flow-document content.
	/// </summary>
	internal interface IFormatter
	{
		void AddToFlowDoc(Element element, FlowDocSettings flowDocSettings);
		/// <summary>
		/// Returns the settings to use for the element's child items.
		/// </summary>
		FlowDocSettings ItemsSettings(Element element, FlowDocSettings flowDocSettings);
	}

	internal abstract partial class Formatter<T>
	{
		/// <summary>
		/// Adds the element itself, then its displayed child items.
		/// </summary>
		public void AddToFlowDoc(Element element, FlowDocSettings flowDocSettings)
		{
			OnAdd((T)element, flowDocSettings);
			AddItems((T)element, flowDocSettings);
		}

		public FlowDocSettings ItemsSettings(Element element, FlowDocSettings flowDocSettings)
		{
			return OnItemsSettings((T)element, flowDocSettings);
		}
	}
}
