// Replaces the SetProperty plug-in attribute: names the property an inspector edit of the field goes through; an attribute only.
using UnityEngine;

public class SetPropertyAttribute : PropertyAttribute
{
    public string Name { get; private set; }

    public SetPropertyAttribute(string name)
    {
        Name = name;
    }
}
