/*
 * Builds a fixed, in-memory description of which members of each chart object type are shown under
 * which category names. BuildSchemas creates one ControlSchema per object type. Each holds an
 * ordered list of PropertyGroup instances, and each group holds an ordered list of PropertyEntry
 * items. Every group name and entry string comes from StringDecoder.a rather than a literal. The
 * structure is plain data held in assembly-visible fields and does not touch any chart object;
 * consumers decide how MemberName, MemberText, TargetPropertyName and IsActionListTarget are used,
 * and they see groups and entries in construction order.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI;
using Dundas.Olap;
using Dundas.Olap.WebUIControls;

namespace ChartCommands
{
	/// <summary>
	/// Class for constructing and storing list of property categories.
	/// </summary>
	internal class ControlSchema
	{
		/// <summary>
		/// Categories for ControlType, in the order passed to the constructor; the field is neither
		/// readonly nor copied on read, so holders of a schema can change it.
		/// </summary>
		internal List<PropertyGroup> Groups = new List<PropertyGroup>();
		
		/// <summary>
		/// Type of the chart object the groups apply to.
		/// </summary>
		internal Type ControlType;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="chartObjectType">Type of the chart object.</param>
		/// <param name="items">Property categories of the specified type.</param>
		internal ControlSchema(Type chartObjectType, params PropertyGroup[] items)
		{
			ControlType = chartObjectType;
			// The params array is copied element by element in order, so Groups keeps argument
			// order; with no items Groups stays empty, and a null element is added as a null
			// entry.
			foreach (PropertyGroup item in items)
			{
				this.Groups.Add(item);
			}
		}
		
		/// <summary>
		/// Method create nessasary data model.
		/// </summary>
		internal static List<ControlSchema> BuildSchemas()
		{
			// New objects are built on every call, so a caller may change the returned schemas
			// without affecting the next call's result.
			List<ControlSchema> grouplist = new List<ControlSchema>();
			
			// Chart schema with three groups; entries given two strings set MemberText as well, a
			// third string sets TargetPropertyName, and a trailing bool sets IsActionListTarget.
			grouplist.Add(new ControlSchema(typeof(Chart),
				new PropertyGroup(StringDecoder.a("ᒪᓙᓙᓎᓊᓛᓊᓗᓌᓎᒚ"),
					new PropertyEntry(StringDecoder.a("ᒹᓊᓕᓎᓝᓝᓎ")),
					new PropertyEntry(StringDecoder.a("ᒼᓔᓒᓗᒼᓝᓢᓕᓎ"), StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒉᒼᓝᓢᓕᓎ"), StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒼᓔᓒᓗ")),
					new PropertyEntry(StringDecoder.a("ᒯᓛᓊᓖᓎᒫᓊᓌᓔᒬᓘᓕᓘᓛ"), StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒉᒬᓘᓕᓘᓛ"), StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒼᓔᓒᓗ"))),
				new PropertyGroup(StringDecoder.a("ᒬᓑᓊᓛᓝ"),
					new PropertyEntry(StringDecoder.a("ᒬᓑᓊᓛᓝᒪᓍᓍᒪᓛᓎᓊ"), StringDecoder.a("ᒪᓍᓍᒉᒬᓑᓊᓛᓝᒉᒪᓛᓎᓊᒗᒗᒗ"), true),
					new PropertyEntry(StringDecoder.a("ᒬᓑᓊᓛᓝᒽᓢᓙᓎ")),
					new PropertyEntry(StringDecoder.a("ᒲᓖᓊᓐᓎᒽᓢᓙᓎ")),
					new PropertyEntry(StringDecoder.a("ᒪᓗᓒᓖᓊᓝᓒᓘᓗᒽᓑᓎᓖᓎ")),
					new PropertyEntry(StringDecoder.a("ᒽᓒᓝᓕᓎ"), true),
					new PropertyEntry(StringDecoder.a("ᒽᓒᓝᓕᓎᒹᓕᓊᓌᓎᓖᓎᓗᓝ"), true),
					new PropertyEntry(StringDecoder.a("ᒼᓑᓘᓠᒵᓎᓐᓎᓗᓍ"), true),
					new PropertyEntry(StringDecoder.a("ᒵᓎᓐᓎᓗᓍᒹᓕᓊᓌᓎᓖᓎᓗᓝ"), true)),
				new PropertyGroup(StringDecoder.a("ᒪᓙᓙᓎᓊᓛᓊᓗᓌᓎ"),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒮᓗᓍᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒽᓢᓙᓎ")),
					new PropertyEntry(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒵᓒᓗᓎᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒵᓒᓗᓎᓀᓒᓍᓝᓑ")))));
									
			// Legend schema with three groups whose entries all use the single-name constructor,
			// so their MemberText and TargetPropertyName stay empty.
			grouplist.Add(new ControlSchema(typeof(Legend),
				new PropertyGroup(StringDecoder.a("ᒵᓎᓐᓎᓗᓍ"),
					new PropertyEntry(StringDecoder.a("ᒵᓎᓐᓎᓗᓍᒼᓝᓢᓕᓎ")),
					new PropertyEntry(StringDecoder.a("ᒪᓞᓝᓘᒯᓒᓝᒽᓎᓡᓝ")),
					new PropertyEntry(StringDecoder.a("ᒮᓚᓞᓊᓕᓕᓢᒼᓙᓊᓌᓎᓍᒲᓝᓎᓖᓜ"))),
				new PropertyGroup(StringDecoder.a("ᒭᓘᓌᓔᓒᓗᓐ"),
					new PropertyEntry(StringDecoder.a("ᒭᓘᓌᓔᓒᓗᓐ")),
					new PropertyEntry(StringDecoder.a("ᒪᓕᓒᓐᓗᓖᓎᓗᓝ")),
					new PropertyEntry(StringDecoder.a("ᒭᓘᓌᓔᒽᓘᒬᓑᓊᓛᓝᒪᓛᓎᓊ")),
					new PropertyEntry(StringDecoder.a("ᒭᓘᓌᓔᒲᓗᓜᓒᓍᓎᒬᓑᓊᓛᓝᒪᓛᓎᓊ"))),
				new PropertyGroup(StringDecoder.a("ᒪᓙᓙᓎᓊᓛᓊᓗᓌᓎ"),
					new PropertyEntry(StringDecoder.a("ᒯᓘᓗᓝᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒮᓗᓍᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒽᓢᓙᓎ")),
					new PropertyEntry(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ")),
					new PropertyEntry(StringDecoder.a("ᒼᓑᓊᓍᓘᓠᒸᓏᓏᓜᓎᓝ")),
					new PropertyEntry(StringDecoder.a("ᒯᓘᓗᓝ")))));
			
			// Title schema; one entry in the last group passes a second string, which the
			// two-string constructor stores as MemberText only.
			grouplist.Add(new ControlSchema(typeof(Title),
				new PropertyGroup(StringDecoder.a("ᒽᓒᓝᓕᓎ"),
					new PropertyEntry(StringDecoder.a("ᒽᓎᓡᓝ")),
					new PropertyEntry(StringDecoder.a("ᒼᓝᓢᓕᓎ"))),
				new PropertyGroup(StringDecoder.a("ᒭᓘᓌᓔᓒᓗᓐ"),
					new PropertyEntry(StringDecoder.a("ᒭᓘᓌᓔᓒᓗᓐ")),
					new PropertyEntry(StringDecoder.a("ᒪᓕᓒᓐᓗᓖᓎᓗᓝ")),
					new PropertyEntry(StringDecoder.a("ᒭᓘᓌᓔᒽᓘᒬᓑᓊᓛᓝᒪᓛᓎᓊ")),
					new PropertyEntry(StringDecoder.a("ᒭᓘᓌᓔᒲᓗᓜᓒᓍᓎᒬᓑᓊᓛᓝᒪᓛᓎᓊ"))),
				new PropertyGroup(StringDecoder.a("ᒪᓙᓙᓎᓊᓛᓊᓗᓌᓎ"),
					new PropertyEntry(StringDecoder.a("ᒬᓘᓕᓘᓛ"), StringDecoder.a("ᒯᓘᓗᓝᒉᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒮᓗᓍᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒽᓢᓙᓎ")),
					new PropertyEntry(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ")),
					new PropertyEntry(StringDecoder.a("ᒼᓑᓊᓍᓘᓠᒸᓏᓏᓜᓎᓝ")),
					new PropertyEntry(StringDecoder.a("ᒯᓘᓗᓝ")))));
			
			// ChartArea schema with four groups; every entry in the third group passes the same
			// third string, so all three share one TargetPropertyName.
			grouplist.Add(new ControlSchema(typeof(ChartArea),
				new PropertyGroup(StringDecoder.a("ᒬᓑᓊᓛᓝᒉᒪᓛᓎᓊ"),
					new PropertyEntry(StringDecoder.a("ᒬᓑᓊᓛᓝᒭᓎᓕᓎᓝᓎᒪᓛᓎᓊ"), StringDecoder.a("ᒭᓎᓕᓎᓝᓎᒉᒬᓑᓊᓛᓝᒉᒪᓛᓎᓊᒗᒗᒗ"), true),
					new PropertyEntry(StringDecoder.a("ᒬᓑᓊᓛᓝᒪᓛᓎᓊᒪᓍᓍᒼᓎᓛᓒᓎᓜ"), StringDecoder.a("ᒪᓍᓍᒉᒷᓎᓠᒉᒼᓎᓛᓒᓎᓜᒗᒗᒗ"), true),
					new PropertyEntry(StringDecoder.a("ᒪᓛᓎᓊᒼᓖᓊᓛᓝᒵᓊᓋᓎᓕᓜ"), true)),
				new PropertyGroup(StringDecoder.a("ᒪᓕᓒᓐᓗᓖᓎᓗᓝ"),
					new PropertyEntry(StringDecoder.a("ᒪᓕᓒᓐᓗᒸᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗ")),
					new PropertyEntry(StringDecoder.a("ᒪᓕᓒᓐᓗᒽᓢᓙᓎ")),
					new PropertyEntry(StringDecoder.a("ᒪᓕᓒᓐᓗᓀᓒᓝᓑᒬᓑᓊᓛᓝᒪᓛᓎᓊ"))),
				new PropertyGroup(StringDecoder.a("ᒬᓑᓊᓛᓝᒉᒜᒭ"),
					new PropertyEntry(StringDecoder.a("ᒮᓗᓊᓋᓕᓎᒜᒭ"), StringDecoder.a("ᒮᓗᓊᓋᓕᓎᒉᒜᒭ"), StringDecoder.a("ᒪᓛᓎᓊᒜᒭᒼᓝᓢᓕᓎ")),
					new PropertyEntry(StringDecoder.a("ᒬᓕᓞᓜᓝᓎᓛᓎᓍ"), StringDecoder.a("ᒬᓕᓞᓜᓝᓎᓛᓎᓍ"), StringDecoder.a("ᒪᓛᓎᓊᒜᒭᒼᓝᓢᓕᓎ")),
					new PropertyEntry(StringDecoder.a("ᒻᓒᓐᓑᓝᒪᓗᓐᓕᓎᒪᓡᓎᓜ"), StringDecoder.a("ᒻᓒᓐᓑᓝᒉᒪᓗᓐᓕᓎᒉᒪᓡᓎᓜ"), StringDecoder.a("ᒪᓛᓎᓊᒜᒭᒼᓝᓢᓕᓎ"))),
				new PropertyGroup(StringDecoder.a("ᒪᓙᓙᓎᓊᓛᓊᓗᓌᓎ"),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒮᓗᓍᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒽᓢᓙᓎ")),
					new PropertyEntry(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ")),
					new PropertyEntry(StringDecoder.a("ᒼᓑᓊᓍᓘᓠᒸᓏᓏᓜᓎᓝ")))));
			
			// Series schema with four groups, mixing single-name entries, name-and-text entries, a
			// flagged entry and one entry with a TargetPropertyName.
			grouplist.Add(new ControlSchema(typeof(Series),
				new PropertyGroup(StringDecoder.a("ᒼᓎᓛᓒᓎᓜ"),
					new PropertyEntry(StringDecoder.a("ᒼᓎᓛᓒᓎᓜᒭᓎᓕᓎᓝᓎᒼᓎᓛᓒᓎᓜ"), StringDecoder.a("ᒭᓎᓕᓎᓝᓎᒉᒼᓎᓛᓒᓎᓜᒗᒗᒗ"), true),
					new PropertyEntry(StringDecoder.a("ᒽᓢᓙᓎ")),
					new PropertyEntry(StringDecoder.a("ᒬᓑᓊᓛᓝᒪᓛᓎᓊ")),
					new PropertyEntry(StringDecoder.a("ᒿᓊᓕᓞᓎᒶᓎᓖᓋᓎᓛᓁ")),
					new PropertyEntry(StringDecoder.a("ᒿᓊᓕᓞᓎᒶᓎᓖᓋᓎᓛᓜᓂ"))),
				new PropertyGroup(StringDecoder.a("ᒵᓊᓋᓎᓕᓜ"),
					new PropertyEntry(StringDecoder.a("ᒽᓘᓘᓕᒽᓒᓙ"), StringDecoder.a("ᒽᓘᓘᓕᓝᓒᓙ")),
					new PropertyEntry(StringDecoder.a("ᒼᓑᓘᓠᒵᓊᓋᓎᓕᒪᓜᒿᓊᓕᓞᓎ")),
					new PropertyEntry(StringDecoder.a("ᒵᓊᓋᓎᓕᒯᓘᓛᓖᓊᓝ")),
					new PropertyEntry(StringDecoder.a("ᒯᓘᓗᓝᒬᓘᓕᓘᓛ"), StringDecoder.a("ᒯᓘᓗᓝᒉᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒯᓘᓗᓝ")),
					new PropertyEntry(StringDecoder.a("ᒮᓗᓊᓋᓕᓎᓍ"), StringDecoder.a("ᒼᓖᓊᓛᓝᒵᓊᓋᓎᓕᓜ"), StringDecoder.a("ᒼᓖᓊᓛᓝᒵᓊᓋᓎᓕᓜ"))),
				new PropertyGroup(StringDecoder.a("ᒶᓊᓛᓔᓎᓛᓜ"),
					new PropertyEntry(StringDecoder.a("ᒶᓊᓛᓔᓎᓛᒼᓝᓢᓕᓎ")),
					new PropertyEntry(StringDecoder.a("ᒶᓊᓛᓔᓎᓛᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒶᓊᓛᓔᓎᓛᒼᓒᓣᓎ"))),
				new PropertyGroup(StringDecoder.a("ᒪᓙᓙᓎᓊᓛᓊᓗᓌᓎ"),
					new PropertyEntry(StringDecoder.a("ᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒮᓗᓍᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒽᓢᓙᓎ")),
					new PropertyEntry(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ")),
					new PropertyEntry(StringDecoder.a("ᒼᓑᓊᓍᓘᓠᒸᓏᓏᓜᓎᓝ")))));
					
			// Axis schema; some entries pass string.Empty as the second argument so the
			// three-string overload is chosen and TargetPropertyName is set while MemberText keeps
			// its default empty value.
			grouplist.Add(new ControlSchema(typeof(Axis),
				new PropertyGroup(StringDecoder.a("ᒪᓡᓒᓜ"),
					new PropertyEntry(StringDecoder.a("ᒯᓘᓛᓖᓊᓝ"), StringDecoder.a("ᒵᓊᓋᓎᓕᒉᒯᓘᓛᓖᓊᓝ"), StringDecoder.a("ᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ")),
					new PropertyEntry(StringDecoder.a("ᒼᓑᓘᓠᒮᓗᓍᒵᓊᓋᓎᓕᓜ"), string.Empty, StringDecoder.a("ᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ")),
					new PropertyEntry(StringDecoder.a("ᒮᓗᓊᓋᓕᓎᓍ"), StringDecoder.a("ᒮᓗᓊᓋᓕᓎᒉᒶᓊᓓᓘᓛᒉᒰᓛᓒᓍ"), StringDecoder.a("ᒶᓊᓓᓘᓛᒰᓛᓒᓍ")),
					new PropertyEntry(StringDecoder.a("ᒽᓒᓌᓔᒶᓊᓛᓔᓜᒮᓗᓊᓋᓕᓎᓍ"), StringDecoder.a("ᒮᓗᓊᓋᓕᓎᒉᒶᓊᓓᓘᓛᒉᒽᓒᓌᓔᒉᒶᓊᓛᓔ"), true)),
				new PropertyGroup(StringDecoder.a("ᒪᓡᓒᓜᒉᒿᓒᓎᓠ"),
					new PropertyEntry(StringDecoder.a("ᒵᓘᓐᓊᓛᓒᓝᓑᓖᓒᓌ")),
					new PropertyEntry(StringDecoder.a("ᒻᓎᓟᓎᓛᓜᓎ")),
					new PropertyEntry(StringDecoder.a("ᒼᓝᓊᓛᓝᒯᓛᓘᓖᓃᓎᓛᓘ"))),
				new PropertyGroup(StringDecoder.a("ᒪᓙᓙᓎᓊᓛᓊᓗᓌᓎ"),
					new PropertyEntry(StringDecoder.a("ᒵᓒᓗᓎᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒵᓒᓗᓎᓀᓒᓍᓝᓑ")),
					new PropertyEntry(StringDecoder.a("ᒲᓗᓝᓎᓛᓕᓊᓌᓎᓍ")),
					new PropertyEntry(StringDecoder.a("ᒲᓗᓝᓎᓛᓕᓊᓌᓎᓍᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒯᓘᓗᓝᒬᓘᓕᓘᓛ"), StringDecoder.a("ᒯᓘᓗᓝᒉᒬᓘᓕᓘᓛ"), StringDecoder.a("ᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ")),
					new PropertyEntry(StringDecoder.a("ᒯᓘᓗᓝ"), string.Empty, StringDecoder.a("ᒵᓊᓋᓎᓕᒼᓝᓢᓕᓎ")))));
			
			// Annotation schema; all entries here use the single-name constructor.
			grouplist.Add(new ControlSchema(typeof(Annotation),
				new PropertyGroup(StringDecoder.a("ᒪᓗᓗᓘᓝᓊᓝᓒᓘᓗ"),
					new PropertyEntry(StringDecoder.a("ᒽᓎᓡᓝ")),
					new PropertyEntry(StringDecoder.a("ᒪᓕᓒᓐᓗᓖᓎᓗᓝ")),
					new PropertyEntry(StringDecoder.a("ᒼᓝᓊᓛᓝᒬᓊᓙ")),
					new PropertyEntry(StringDecoder.a("ᒮᓗᓍᒬᓊᓙ"))),
				new PropertyGroup(StringDecoder.a("ᒪᓙᓙᓎᓊᓛᓊᓗᓌᓎ"),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒮᓗᓍᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓊᓌᓔᒰᓛᓊᓍᓒᓎᓗᓝᒽᓢᓙᓎ")),
					new PropertyEntry(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒫᓘᓛᓍᓎᓛᓀᓒᓍᓝᓑ")),
					new PropertyEntry(StringDecoder.a("ᒵᓒᓗᓎᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒵᓒᓗᓎᓀᓒᓍᓝᓑ")),
					new PropertyEntry(StringDecoder.a("ᒼᓑᓊᓍᓘᓠᒸᓏᓏᓜᓎᓝ")),
					new PropertyEntry(StringDecoder.a("ᒯᓘᓗᓝᒬᓘᓕᓘᓛ")),
					new PropertyEntry(StringDecoder.a("ᒯᓘᓗᓝ")))));
			
			// Seven schemas are returned in a fixed order: Chart, Legend, Title, ChartArea,
			// Series, Axis, Annotation; a lookup by ControlType finds at most one match for each
			// of these types.
			return grouplist;
		}
	}
	
	/// <summary>
	/// Class representing property category.
	/// </summary>
	internal class PropertyGroup
	{
		/// <summary>
		/// Default empty string, replaced by whatever the constructor receives, including null.
		/// </summary>
		internal string GroupName = string.Empty;
		/// <summary>
		/// Entries in the order given to the constructor; an empty items array leaves this list
		/// empty.
		/// </summary>
		internal List<PropertyEntry> Properties = new List<PropertyEntry>();

		/// <summary>
		/// Ctr.
		/// </summary>
		/// <param name="groupName">Name of the property category.</param>
		/// <param name="items">Properties belonging to the category.</param>
		internal PropertyGroup(string groupName, params PropertyEntry[] items)
		{
			this.GroupName = groupName;
			foreach (PropertyEntry item in items)
			{
				this.Properties.Add(item);
			}
		}
	}
	
	/// <summary>
	/// Class representing property type.
	/// </summary>
	internal class PropertyEntry
	{
		/// <summary>
		/// All three strings default to empty, so entries built with fewer arguments expose empty
		/// strings rather than null for the unset ones.
		/// </summary>
		internal string MemberName = string.Empty;
		internal string MemberText = string.Empty;
		internal string TargetPropertyName = string.Empty;
		/// <summary>
		/// False unless one of the bool-taking constructors sets it.
		/// </summary>
		internal bool IsActionListTarget;

		/// <summary>
		/// Base constructor that every other overload chains to, so MemberName is always assigned
		/// first.
		/// </summary>
		internal PropertyEntry(string memberName)
		{
			this.MemberName = memberName;
		}

		/// <summary>
		/// A literal true or false as the second argument selects this overload over the two-string
		/// one.
		/// </summary>
		internal PropertyEntry(string memberName, bool actionListIsTarget)
			: this(memberName)
		{
			this.IsActionListTarget = actionListIsTarget;
		}

		/// <summary>
		/// Chains through the name-and-text overload, so MemberText is set before the flag;
		/// TargetPropertyName stays empty.
		/// </summary>
		internal PropertyEntry(string memberName, string memberText, bool actionListIsTarget)
			: this(memberName, memberText)
		{
			this.IsActionListTarget = actionListIsTarget;
		}

		/// <summary>
		/// Sets MemberText only; IsActionListTarget stays false and TargetPropertyName empty.
		/// </summary>
		internal PropertyEntry(string memberName, string memberText)
			: this(memberName)
		{
			this.MemberText = memberText;
		}

		/// <summary>
		/// A string third argument selects this overload instead of the bool one; the flag stays
		/// false.
		/// </summary>
		internal PropertyEntry(string memberName, string memberText, string targetPropetyName)
			: this(memberName, memberText)
		{
			this.TargetPropertyName = targetPropetyName;
		}
	}
}
