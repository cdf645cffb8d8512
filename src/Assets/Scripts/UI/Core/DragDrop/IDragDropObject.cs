/*
 * Draggable item contract: supplies the GameObject to instantiate as its drag visual.
 */
using UnityEngine;

namespace ELLEDEX.UI.Core.DragDrop
{
    public interface IDragDropObject
    {
        GameObject GetDragDropVisualToInstantiate();
    }
}
