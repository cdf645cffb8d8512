/*
 * Host-side rules for starting a drag on an object and dropping onto a target.
 */
using UnityEngine;

namespace ELLEDEX.UI.Core.DragDrop
{
    public interface IDragDropEnvironment
    {
        bool bCanStartDragDrop(IDragDropObject _targetDragObject);
        bool bCanDropObject(IDragDropObject _activeDragDropObject, IDragDropObject _targetObject);
    }
}
