/*
 * Describes an item that can be selected, whether selection is allowed, and its selectable
 * children.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ChaKi.Model
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
        bool CanSelect { get; }
        IEnumerable<ISelectable> Children { get; }
    }
}
