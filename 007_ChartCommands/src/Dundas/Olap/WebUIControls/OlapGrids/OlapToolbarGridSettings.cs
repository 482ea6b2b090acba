/*
 * Defines the grid's toolbar commands and runs them against the owning grid. Each command property
 * builds its OlapToolbarCommand on first read and returns that same instance afterwards. Each
 * command gets an execute delegate that forwards to a grid method and an image delegate that
 * returns a URL. GetEmbededCommands reads the properties in a fixed order and caches the result,
 * so the toolbar shows copy, print, print preview, appearance, orientation and totals in that
 * sequence. Orientation and SelectAppearance hold sub-commands, and InjectLiteralScript rebuilds
 * the page around the grid alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using ChartCommands;
using Dundas.Olap.Manager;
using Dundas.Olap.WebUIControls;

namespace Dundas.Olap.WebUIControls.OlapGrids
{
	/// <summary>
	/// Toolbar settings with the commands of an OlapGrid.
	/// </summary>
	public class OlapToolbarGridSettings : OlapToolbarSettings
	{
		#region Fields
		/// <summary>
		/// Built once by GetEmbededCommands and reused on every later call, so command changes
		/// after the first call do not reach this list.
		/// </summary>
		private List<ICommand> embeddedCommands;
		/// <summary>
		/// The grid every execute delegate acts on; it is the same object passed to the base
		/// constructor as the owner.
		/// </summary>
		private OlapGrid owner;
		private OlapToolbarCommand copy;
		private OlapToolbarCommand print;
		private OlapToolbarCommand printPreview;
		private OlapToolbarCommand orientation;
		private OlapToolbarCommand horizontalLayout;
		private OlapToolbarCommand verticalLayout;
		private OlapToolbarCommand showTotal;
		private OlapToolbarCommand selectAppearance;
		#endregion // Fields

		#region Constructors
		/// <summary>
		/// Creates the toolbar settings for the given grid.
		/// </summary>
		/// <param name="parent">parent control for serivce</param>
		public OlapToolbarGridSettings(OlapGrid parent)
			: base(parent)
		{
			owner = parent;
			// This value matches the DefaultValue attribute on the SeparatorPlacement override, so
			// designer serialization treats Outside as unchanged and does not persist it.
			base.SeparatorPlacement = ToolbarSeparatorPlacement.Outside;
		}
		#endregion // constructors

		#region Properties

		/// <summary>
		/// Gets or sets the separator placement.
		/// </summary>
		[DefaultValue(ToolbarSeparatorPlacement.Outside)]
		public override ToolbarSeparatorPlacement SeparatorPlacement
		{
			get
			{
				return base.SeparatorPlacement;
			}
			set
			{
				base.SeparatorPlacement = value;
			}
		}


		/// <summary>
		/// Gets the copy command which appears into OlapToolbar.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[Category("Olap Toolbar")]
		[Description("Gets or sets the transpose command which appears into OlapToolbar.")]
		public OlapToolbarCommand Copy
		{
			get
			{
				// The command is created lazily, and the cached instance is what inner-property
				// persistence fills in, so markup settings and toolbar rendering share one object.
				if (this.copy == null)
				{
					this.copy =
						new OlapToolbarCommand(
							new OlapToolbarCommand.ExecuteCommand(this.ExecuteCopyCommand),
							new OlapToolbarCommand.GetDefaultImage(GetCopyImage),
							FormatCommandType(ChartCommandType.Copy),
							StringDecoder.Decode("ᒬᓘᓙᓢᒉᒰᓛᓒᓍ"),
							StringDecoder.Decode("ᒬᓘᓙᓢᒉᒰᓛᓒᓍ"));
				}
				return this.copy;
			}
		}

		/// <summary>
		/// Gets the print command which appears into OlapToolbar.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[Category("Olap Toolbar")]
		[Description("Gets or sets the transpose command which appears into OlapToolbar.")]
		public OlapToolbarCommand Print
		{
			get
			{
				if (this.print == null)
				{
					this.print =
						new OlapToolbarCommand(
							new OlapToolbarCommand.ExecuteCommand(this.ExecutePrintCommand),
							new OlapToolbarCommand.GetDefaultImage(GetPrintImage),
							FormatCommandType(ChartCommandType.Print),
							StringDecoder.Decode("ᒹᓛᓒᓗᓝᒉᒰᓛᓒᓍᒗᒗᒗ"),
							StringDecoder.Decode("ᒹᓛᓒᓗᓝᒉᒰᓛᓒᓍᒗᒗᒗ"));
					// Print and print preview need a round trip to the server; copy leaves
					// RequiresPostback at its default.
					this.print.RequiresPostback = true;
				}

				return this.print;
			}
		}

		/// <summary>
		/// Gets the print preview command which appears into OlapToolbar.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[Category("Olap Toolbar")]
		[Description("Gets or sets the transpose command which appears into OlapToolbar.")]
		public OlapToolbarCommand PrintPreview
		{
			get {
				if (this.printPreview == null)
				{
					this.printPreview =
						new OlapToolbarCommand(
							new OlapToolbarCommand.ExecuteCommand(this.ExecutePrintPreviewCommand),
							new OlapToolbarCommand.GetDefaultImage(GetPrintPreviewImage),
							FormatCommandType(ChartCommandType.PrintPreview),
							StringDecoder.Decode("ᒹᓛᓒᓗᓝᒉᒹᓛᓎᓟᓒᓎᓠᒉᒰᓛᓒᓍᒗᒗᒗ"),
							StringDecoder.Decode("ᒹᓛᓒᓗᓝᒉᒹᓛᓎᓟᓒᓎᓠᒉᒰᓛᓒᓍᒗᒗᒗ"));
					this.printPreview.RequiresPostback = true;
				}
				return this.printPreview;
			}
		}

		/// <summary>
		/// Gets the orientation command which appears into OlapToolbar.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[Category("Olap Toolbar")]
		[Description("Gets or sets the transpose command which appears into OlapToolbar.")]
		public OlapToolbarCommand Orientation
		{
			get
			{
				if (this.orientation == null)
				{
					// The orientation entry has no execute delegate: it only groups the two layout
					// sub-commands added below.
					this.orientation = new OlapToolbarCommand(
						null,
						new OlapToolbarCommand.GetDefaultImage(GetOrientationImage),
						StringDecoder.Decode("ᒰᓛᓒᓍᒸᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗ"),
						StringDecoder.Decode("ᒰᓛᓒᓍᒉᒸᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗ"),
						StringDecoder.Decode("ᒰᓛᓒᓍᒉᒸᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗ"));
					this.orientation.Parent = this.Owner;

					// The layout sub-commands are created only inside this branch, so
					// horizontalLayout and verticalLayout stay null until Orientation is first
					// read.
					this.horizontalLayout =
						new OlapToolbarCommand(
							new OlapToolbarCommand.ExecuteCommand(this.ExecuteHorizontalLayoutCommand),
							new OlapToolbarCommand.GetDefaultImage(GetHorizontalLayoutImage),
							StringDecoder.Decode("ᒰᓛᓒᓍᒸᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗᒱᓘᓛᓣ"),
							StringDecoder.Decode("ᒰᓛᓒᓍᒉᒱᓘᓛᓒᓣᓘᓗᓝᓊᓕᒉᒸᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗ"),
							StringDecoder.Decode("ᒰᓛᓒᓍᒉᒱᓘᓛᓒᓣᓘᓗᓝᓊᓕᒉᒸᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗ"));
					this.verticalLayout =
						new OlapToolbarCommand(
							new OlapToolbarCommand.ExecuteCommand(this.ExecuteVerticalLayoutCommand),
							new OlapToolbarCommand.GetDefaultImage(GetVerticalLayoutImage),
							StringDecoder.Decode("ᒰᓛᓒᓍᒸᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗᒿᓎᓛᓝ"),
							StringDecoder.Decode("ᒰᓛᓒᓍᒉᒿᓎᓛᓝᓒᓌᓊᓕᒉᒸᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗ"),
							StringDecoder.Decode("ᒰᓛᓒᓍᒉᒿᓎᓛᓝᓒᓌᓊᓕᒉᒸᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗ"));
					this.orientation.Commands.Add(this.horizontalLayout);
					this.orientation.Commands.Add(this.verticalLayout);
				}
				return this.orientation;
			}
		}

		/// <summary>
		/// Gets the show totals command which appears into OlapToolbar.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[Category("Olap Toolbar")]
		[Description("Gets or sets the transpose command which appears into OlapToolbar.")]
		public OlapToolbarCommand ShowTotal
		{
			get
			{
				if (this.showTotal == null)
				{
					this.showTotal = new OlapToolbarCommand(
						new OlapToolbarCommand.ExecuteCommand(this.ExecuteShowTotalCommand),
						new OlapToolbarCommand.GetDefaultImage(GetShowTotalImage),
						StringDecoder.Decode("ᒰᓛᓒᓍᒼᓑᓘᓠᒽᓘᓝᓊᓕᓜ"),
						StringDecoder.Decode("ᒼᓑᓘᓠᒉᒰᓛᓒᓍᒉᒽᓘᓝᓊᓕ"),
						StringDecoder.Decode("ᒼᓑᓘᓠᒉᒰᓛᓒᓍᒉᒽᓘᓝᓊᓕ"));
				}
				// This runs on every read, outside the null check, so the toggle state always
				// reflects the grid's current TotalsVisible, even if totals were changed
				// elsewhere.
				this.showTotal.Toggled = this.owner.TotalsVisible;
				return this.showTotal;
			}
		}

		/// <summary>
		/// Gets the appearance selection command which appears into OlapToolbar.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[Category("Olap Toolbar")]
		[Description("Gets or sets the transpose command which appears into OlapToolbar.")]
		public OlapToolbarCommand SelectAppearance
		{
			get
			{
				if (this.selectAppearance == null)
				{
					this.selectAppearance =
						new OlapToolbarCommand(
							new OlapToolbarCommand.ExecuteCommand(this.ExecuteSelectPaletteCommand),
							new OlapToolbarCommand.GetDefaultImage(GetSelectAppearanceImage),
							FormatCommandType(ChartCommandType.SelectPaletteGroup),
							StringDecoder.Decode("ᒰᓛᓒᓍᒉᒪᓙᓙᓎᓊᓛᓊᓗᓌᓎ"),
							StringDecoder.Decode("ᒰᓛᓒᓍᒉᒪᓙᓙᓎᓊᓛᓊᓗᓌᓎ"));
					this.selectAppearance.Parent = this.Owner;

					// One sub-command is built for each sub-command type the registry lists under
					// the palette group, in the order the registry returns them.
					CommandBase tree = CommandDefinitionRegistry.GetCommand(ChartCommandType.SelectPaletteGroup);
					foreach (ChartCommandType type in tree.GetSubCommandTypes())
					{
						// Removes a fixed substring from the enum name; the remainder is the name
						// handed to RestoreDefaultAppearance when that palette is chosen.
						string commandPaletteStr = type.ToString().Replace(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒹᓊᓕᓎᓝᓝᓎ"), "");
						// The image URL is computed once, while the tree is built, and the
						// delegate below only returns the captured string.
						string defaultImageUrl = Dundas.Olap.WebUIControls.ChartHttpHandler.GetCommandImageUrl(new Command(type));
						CommandBase subTree = CommandDefinitionRegistry.GetCommand(type);

						// commandPaletteStr and defaultImageUrl are declared inside the loop body,
						// so each delegate captures its own copy rather than the last iteration's
						// value.
						this.selectAppearance.Commands.Add(
							new OlapToolbarCommand(
								delegate(string uIParameters)
								{
									this.GetGrid().RestoreDefaultAppearance(commandPaletteStr);
								}
								, delegate
								{
									return defaultImageUrl;
								}
								, FormatCommandType(type)
								, subTree.GetText(),
								subTree.GetToolTip()
								)
						);
					}
				}
				return this.selectAppearance;
			}
		}
		#endregion // Properties
                                                        
		#region Methods
		/// <summary>
		/// The order of the Add calls sets the toolbar order. Reading each property here also
		/// creates its command, including the orientation and palette sub-commands.
		/// </summary>
		protected override IList<ICommand> GetEmbededCommands()
		{
			if (this.embeddedCommands == null)
			{
				OlapToolbarCommandCollection commands = new OlapToolbarCommandCollection(base.Owner);
				this.embeddedCommands = new List<ICommand>();
				commands.Add(this.Copy);
				commands.Add(this.Print);
				commands.Add(this.PrintPreview);
				commands.Add(this.SelectAppearance);
				commands.Add(this.Orientation);
				commands.Add(this.ShowTotal);
				this.embeddedCommands.AddRange(commands.ToGenericList());
			}
			return this.embeddedCommands;
		}

		protected override int GetDefaultOrderBase()
		{
			return 200;
		}

		/// <summary>
		/// Every command built from a ChartCommandType passes through this method, so all command
		/// identifiers share one format produced by Enum.Format.
		/// </summary>
		internal string FormatCommandType(ChartCommandType type)
		{
			return Enum.Format(typeof(ChartCommandType), type, StringDecoder.Decode("ᓐ"));
		}

		/// <summary>
		/// Forwards the raw UI parameters to the grid, which renders and sends itself.
		/// </summary>
		private void ExecuteCopyCommand(string uIParameters)
		{
			owner.SendRenderedGrid(uIParameters);
		}

		private static string GetCopyImage()
		{
			return ChartHttpHandler.GetChartImageUrl(StringDecoder.Decode("ᒻᓎᓜᓘᓞᓛᓌᓎᓜᒗᓒᓌᓘᓗᒖᒰᓛᓒᓍᒬᓘᓙᓢᒗᓐᓒᓏ"), null);
		}

		/// <summary>
		/// The print button calls PrintCommand, while print preview below calls ExportCommand,
		/// which writes the same page without printing it.
		/// </summary>
		private void ExecutePrintCommand(string uIParameters)
		{
			owner.PrintCommand(uIParameters);
		}

		private static string GetPrintImage()
		{
			return ChartHttpHandler.GetChartImageUrl(StringDecoder.Decode("ᒻᓎᓜᓘᓞᓛᓌᓎᓜᒗᓒᓌᓘᓗᒖᒰᓛᓒᓍᒹᓛᓒᓗᓝᒗᓐᓒᓏ"), null);
		}

		private void ExecutePrintPreviewCommand(string uIParameters)
		{
			owner.ExportCommand(uIParameters);
		}

		private static string GetPrintPreviewImage()
		{
			return ChartHttpHandler.GetChartImageUrl(StringDecoder.Decode("ᒻᓎᓜᓘᓞᓛᓌᓎᓜᒗᓒᓌᓘᓗᒖᒰᓛᓒᓍᒹᓛᓒᓗᓝᒹᓛᓎᓟᓒᓎᓠᒗᓐᓒᓏ"), null);
		}

		private static string GetOrientationImage()
		{
			return ChartHttpHandler.GetChartImageUrl(StringDecoder.Decode("ᒻᓎᓜᓘᓞᓛᓌᓎᓜᒗᓒᓌᓘᓗᒖᒽᓘᓙᒰᓛᓒᓍᒸᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗᒗᓐᓒᓏ"), null);
		}

		/// <summary>
		/// Invalidate follows the change so the grid renders again with the new layout; the
		/// vertical command mirrors this.
		/// </summary>
		private void ExecuteHorizontalLayoutCommand(string uIParameters)
		{
			this.owner.Orientation = OlapGridOrientation.Horizontal;
			this.owner.Invalidate();
		}

		private static string GetHorizontalLayoutImage()
		{
			return ChartHttpHandler.GetChartImageUrl(StringDecoder.Decode("ᒻᓎᓜᓘᓞᓛᓌᓎᓜᒗᓒᓌᓘᓗᒖᓘᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗᒱᒸᒻᓃᒗᓐᓒᓏ"), null);
		}

		private void ExecuteVerticalLayoutCommand(string uIParameters)
		{
			this.owner.Orientation = OlapGridOrientation.Vertical;
			this.owner.Invalidate();
		}

		private static string GetVerticalLayoutImage()
		{
			return ChartHttpHandler.GetChartImageUrl(StringDecoder.Decode("ᒻᓎᓜᓘᓞᓛᓌᓎᓜᒗᓒᓌᓘᓗᒖᓘᓛᓒᓎᓗᓝᓊᓝᓒᓘᓗᒿᒮᒻᒽᒗᓐᓒᓏ"), null);
		}

		/// <summary>
		/// After the grid flips its totals, Toggled is copied back from TotalsVisible so the button
		/// matches the real state. base.Invalidate then invalidates the toolbar itself, not the
		/// grid.
		/// </summary>
		private void ExecuteShowTotalCommand(string uIParameters)
		{
			owner.ToggleTotalsCommand(uIParameters);
			this.ShowTotal.Toggled = this.owner.TotalsVisible;
			base.Invalidate();
		}

		private static string GetShowTotalImage()
		{
			return ChartHttpHandler.GetChartImageUrl(StringDecoder.Decode("ᒻᓎᓜᓘᓞᓛᓌᓎᓜᒗᓘᓕᓊᓙᒖᓐᓛᓒᓍᓜᓑᓘᓠᓝᓘᓝᓊᓕᒗᓐᓒᓏ"), null);
		}

		/// <summary>
		/// Choosing the parent appearance entry only calls RefreshDesignModeState; each palette
		/// sub-command applies its own palette.
		/// </summary>
		private void ExecuteSelectPaletteCommand(string uIParameters)
		{
			owner.RefreshDesignModeState(uIParameters);
		}

		private static string GetSelectAppearanceImage()
		{
			return DundasGetResPage.ResolveImageUrl(StringDecoder.Decode("ᓛᒦᓒᓌᓘᓗᒖᒼᓎᓕᓎᓌᓝᒹᓊᓕᓎᓝᓝᓎᒗᓐᓒᓏ"));
		}

		/// <summary>
		/// Acts only when uiparameters starts with a fixed prefix; a null uiparameters throws at
		/// StartsWith. It turns export mode on and keeps only the head and a form that holds
		/// nothing but the grid. It then wraps the page in literal markup and always returns false,
		/// whether or not the page was changed.
		/// </summary>
		internal bool InjectLiteralScript(string uiparameters)
		{
			if (uiparameters.StartsWith(StringDecoder.Decode("ᓙᓛᓒᓗᓝ")))
			{
				this.GetGrid().SetExporting(true);

				Page page = this.GetGrid().Page;
				ArrayList list = new ArrayList();
				bool headExists = false;
				// The head is kept and the form is emptied and refilled with the grid. Every other
				// top-level control is only recorded here, because removing items from
				// page.Controls while enumerating it would break the enumeration.
				foreach (Control control in page.Controls)
				{
					if (control is HtmlHead)
					{
						headExists = true;
						continue;
					}

					if (control == page.Form)
					{
						page.Form.Controls.Clear();
						page.Form.Controls.Add(this.GetGrid());
						continue;
					}

					list.Add(control);
				}

				foreach (Control control in list)
				{
					page.Controls.Remove(control);
				}
				string contentType = StringDecoder.Decode("ᒥᒊᒭᒸᒬᒽᓂᒹᒮᒉᓑᓝᓖᓕᒉᒹᒾᒫᒵᒲᒬᒉᒋᒖᒘᒘᓀᒜᒬᒘᒘᒭᒽᒭᒉᓁᒱᒽᒶᒵᒉᒚᒗᒙᒉᒽᓛᓊᓗᓜᓒᓝᓒᓘᓗᓊᓕᒘᒘᒮᒷᒋᒉᒋᓑᓝᓝᓙᒣᒘᒘᓠᓠᓠᒗᓠᒜᒗᓘᓛᓐᒘᒽᒻᒘᓡᓑᓝᓖᓕᒚᒘᒭᒽᒭᒘᓡᓑᓝᓖᓕᒚᒖᓝᓛᓊᓗᓜᓒᓝᓒᓘᓗᓊᓕᒗᓍᓝᓍᒋᒧᑶᑳᒥᓑᓝᓖᓕᒉᓡᓖᓕᓗᓜᒦᒋᓑᓝᓝᓙᒣᒘᒘᓠᓠᓠᒗᓠᒜᒗᓘᓛᓐᒘᒚᒢᒢᒢᒘᓡᓑᓝᓖᓕᒋᒉᒧ");

				string headContentType = StringDecoder.Decode("ᑶᑳᒥᓋᓘᓍᓢᒉᓘᓗᓕᓘᓊᓍᒦᒋᓈᓈᓕᓘᓊᓍᓋᓘᓍᓢᓈᓈᒑᒒᒋᒧᑶᑳ");
				// With a head present, the first literal goes at index 0. The second goes at the
				// form's index: for [literal, head, form] the form is at 2, so it is inserted at 2,
				// after the head and ahead of the form. If the form is at index 0 or is not found,
				// the second literal is skipped.
				if (headExists)
				{
					page.Controls.AddAt(0, new LiteralControl(contentType));

					int formIndex = page.Controls.IndexOf(page.Form);
					if (formIndex > 0)
					{
						page.Controls.AddAt(formIndex, new LiteralControl(headContentType));
					}
				}
				else
				{
					// Without a head, both literals are joined and placed together at the very
					// start.
					page.Controls.AddAt(0, new LiteralControl(contentType + headContentType));
				}

				// Three fixed strings are joined and appended as the page's last control, followed
				// by a further fixed string, so this markup comes after the form.
				StringBuilder sb = new StringBuilder();
				sb.Append(StringDecoder.Decode("ᒥᓜᓌᓛᓒᓙᓝᒉᓝᓢᓙᓎᒦᒋᓝᓎᓡᓝᒘᓓᓊᓟᓊᓜᓌᓛᓒᓙᓝᒋᒧ"));
				sb.Append(StringDecoder.Decode("ᓏᓞᓗᓌᓝᓒᓘᓗᒉᓈᓈᓕᓘᓊᓍᓋᓘᓍᓢᓈᓈᒑᒒᓤᓒᓏᒉᒑᒉᓝᓑᓒᓜᒗᓏᓛᓊᓖᓎᒮᓕᓎᓖᓎᓗᓝᒉᒒᓤᒉᓝᓑᓒᓜᒗᓏᓛᓊᓖᓎᒮᓕᓎᓖᓎᓗᓝᒗᓌᓘᓗᓝᓎᓗᓝᓀᓒᓗᓍᓘᓠᒗᓏᓘᓌᓞᓜᒑᒒᒤᒉᓝᓑᓒᓜᒗᓏᓛᓊᓖᓎᒮᓕᓎᓖᓎᓗᓝᒗᓌᓘᓗᓝᓎᓗᓝᓀᓒᓗᓍᓘᓠᒗᓙᓛᓒᓗᓝᒑᒒᒤᒉᓦᓦ"));
				sb.Append(StringDecoder.Decode("ᒥᒘᓜᓌᓛᓒᓙᓝᒧ"));

				page.Controls.Add(new LiteralControl(sb.ToString() +
				                                     StringDecoder.Decode("ᑶᑳᒥᒘᓋᓘᓍᓢᒧᒥᒘᓑᓝᓖᓕᒧ")));
			}
			return false;
		}

		/// <summary>
		/// Returns the owning grid. The palette delegates and the print path use it to reach the
		/// grid and its page.
		/// </summary>
		internal OlapGrid GetGrid()
		{
			return this.owner;
		}

		#endregion // Methods
	}
}
