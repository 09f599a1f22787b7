using System.Collections.Generic;

namespace Gs1Parsing {

    /// <summary>
    /// One application identifier and its value.
    /// </summary>
    internal class Gs1Element {
        public string ai;
        public string value;

        public Gs1Element(string ai, string value) {
            this.ai = ai;
            this.value = value;
        }
    }

    /// <summary>
    /// GS1 data as Gs1Parser reads it: its elements in order.
    /// </summary>
    internal class Gs1Message {
        public List<Gs1Element> elements = new List<Gs1Element>();

        public void addElement(Gs1Element element) {
            elements.Add(element);
        }
    }
}
