/*
 * Defines the settings layout for XmlSerializer: a Settings root holding window and sound elements
 * with attributes, plus input elements with bind children.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace XMLData
{
    public class Window
    {
        [XmlAttribute("fullscreen")]
        public bool fullscreen;
    }

    public class Sound
    {
        [XmlAttribute("volume")]
        public uint volume;
    }

    public class Input
    {
        [XmlAttribute("type")]
        public string type;
        [XmlElement("bind")]
        public List<Bind> bind;
    }

    public class Bind
    {
        [XmlAttribute("action")]
        public string action;
        [XmlAttribute("button")]
        public string button;
    }

    public class Settings
    {
        public Window window;
        public Sound sound;
        /// <summary>
        /// XmlElement makes each input a repeated direct child of the root, with no wrapping list
        /// element.
        /// </summary>
        [XmlElement("input")]
        public List<Input> input;
    }
}
