/*
 * Serializable record pairing an attribute name with an integer ID and value.
 */
using System;

[Serializable]
public struct AttributeStruct
{
    public string _attributeName;

    public int _attributeID;
    public int _attributeValue;
}
