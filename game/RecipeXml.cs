/*
 * Describes the XML form of a recipe: a recipe element with name, category and mana attributes,
 * row elements holding item elements, description elements per language, and a result item.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("recipe")]
public class RecipeXml
{
    [Serializable]
    public class Item
    {
        [XmlAttribute]
        public string name;

        [XmlAttribute]
        [DefaultValue(0)]
        public int data;

        /// <summary>
        /// DefaultValue only lets the serializer leave the attribute out when writing; when an
        /// attribute is absent on reading, the field initializers supply the values.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(1)]
        public int count = 1;
    }
    [Serializable]
    public class Description
    {
        [XmlAttribute]
        [DefaultValue("")]
        public string language = string.Empty;

        [XmlText]
        public string text = string.Empty;
    }

    [Serializable]
    public class Row
    {
        [XmlElement("item")]
        public Item[] items;
    }

    [XmlAttribute]
    public string name;

    [XmlAttribute]
    [DefaultValue("Custom")]
    public string category = "Custom";
    [XmlAttribute]
    [DefaultValue(0f)]
    public float mana;

    [XmlElement("row")]
    public Row[] rows;

    [XmlElement("description")]
    public Description[] descriptions;

    public Item result;
}
