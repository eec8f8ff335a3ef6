// Replaces the SetProperty plug-in attribute: names the property an inspector edit of the field goes through; an attribute only.
using UnityEngine;

public class SetPropertyAttribute : PropertyAttribute
{
    public SetPropertyAttribute(string name)
    {
    }
}
