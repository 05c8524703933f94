/*
 * Describes one meta skill by id, type and dependency id, with parallel float values and CocInt
 * prices.
 */
using System;

namespace ClashOfClickers.Documents
{
	public class DocMetaSkill 
	{
        public DocMetaSkill(){}
        public int Id{ get; set; }
        public string Type{ get; set; }
        public int Dependency{ get; set; }
        public float[] Values{ get; set; }
        public CocInt[] Prices{ get; set; }
	}
}
