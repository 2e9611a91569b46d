using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Adds one proactive-service element to its flow document.
    /// </summary>
    interface IFlowDocCreate
    {
        void Add(ProactiveServiceFlowDoc proactiveServiceFlowDoc, PsStyles psStyles, PsElement psElement);
    }
}
