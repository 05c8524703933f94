/*
 * Plain data record that pairs an id and a type string with an array of float values.
 */
using System;

namespace ClashOfClickers.Documents
{
    public class DocBehaviourModifier
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public float[] ValueFunctionals { get; set; }

        public DocBehaviourModifier ()
        {
        }
    }
}
