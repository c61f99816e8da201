/*
 * Fills a map point's public fields from a flat text record of key/value pairs, and formats its
 * name, image and position back into that key style. Keys missing from the input leave their
 * fields unchanged.
 */
using System;
using System.Globalization;
using UnityEngine;

[Serializable]
public class POIData
{
	public string Name;
	public string ImageName;
	public float X;
	public float Y;
	public bool KeepRotation;
	public bool KeepImageRotation;
	public bool ShowText;
	public float Width;
	public float Height;

	/// <summary>
	/// Strips braces, splits on commas outside quotes, then splits each entry at its first colon.
	/// For example, {"x":3.5} gives field x and value 3.5. Unknown keys are skipped, and an entry
	/// without a colon throws at vr[1].
	/// </summary>
	public void ToObject (string text)
	{
		string data = text.Replace ("{", string.Empty);
		data = data.Replace ("}", string.Empty);
		string[] vars = DataHelpers.SplitOutsideQuotes (data);
		for (int i = 0; i < vars.Length; i++) {
			string[] vr = vars [i].Split (new[] { ':' }, 2);
			string field = vr [0].Trim ().Replace ("\"", string.Empty);
			field = field.Replace ("\\", string.Empty);
			string value = vr [1];
			value = value.Replace ("]", string.Empty);
			switch (field) {
			case "name": {
					Name = DataHelpers.GetStringFromString (value);
					break;
				}
			case "imageName": {
					ImageName = DataHelpers.GetStringFromString (value);
					break;
				}
			case "x": {
					X = DataHelpers.GetFloatFromString (value);
					break;
				}
			case "y": {
					Y = DataHelpers.GetFloatFromString (value);
					break;
				}
			case "rotate": {
					KeepRotation = DataHelpers.GetBoolFromString (value);
					break;
				}
			case "rotateImage": {
					KeepImageRotation = DataHelpers.GetBoolFromString (value);
					break;
				}
			case "showText": {
					ShowText = DataHelpers.GetBoolFromString (value);
					break;
				}
			case "width": {
					Width = DataHelpers.GetFloatFromString (value);
					break;
				}
			case "height": {
					Height = DataHelpers.GetFloatFromString (value);
					break;
				}
			}
		}
	}

	public override string ToString ()
	{
		// Width, Height and the three flags are not written, so parsing this output leaves those
		// fields as they were.
		return "{ \"name\": \"" + Name + "\",\"imageName\": \"" + ImageName + "\",\"x\": " + X.ToString (CultureInfo.InvariantCulture) + ",\"y\": " + Y.ToString (CultureInfo.InvariantCulture) + "}";
	}
}
