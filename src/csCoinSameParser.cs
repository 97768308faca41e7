/*
 * Subclass of csXmlParserBase that adds nothing beyond a default constructor.
 */
using UnityEngine;

public class csCoinSameParser : csXmlParserBase {
	public csCoinSameParser() {}
}
