/*
 * Applies one of a fixed set of named visual styles to an OLAP web chart, restores a saved style,
 * and draws small palette swatches for those styles. ApplySavedAppearance reads the style name
 * stored on the chart and passes it to ApplyStyle, then layers a Base64-encoded custom appearance
 * on top through the chart's Serializer. ApplyStyle resets the color table and a selected set of
 * serializer-managed properties and records the style name on the chart. It then hands off to one
 * private Apply method per style, and each of these sets the palette, chart background and border,
 * every chart area, every legend and then every series. Inside each series loop the branches are
 * chosen by comparing ChartType against fixed groups of names. CreatePreviewImage only maps a
 * style to a palette and paints stripes of it, and the chart's Serializer is shared state whose
 * content filters are set, used and cleared within a single call.
 */
using System;
namespace ChartCommands
{
  /// <summary>
  /// A static-only helper: it keeps no fields, so everything it does is written straight onto the
  /// chart object passed to each method.
  /// </summary>
  internal class ChartAppearance2
  {
    /// <summary>
    /// Restores the look saved on a chart: the stored style is reapplied first and any custom
    /// appearance is then loaded over it, so custom settings win wherever both touch the same
    /// property.
    /// </summary>
    public static void ApplySavedAppearance(Dundas.Olap.WebUIControls.Chart chart)
    {
      // An empty ChartAppearance means no style was saved; in that case neither the style nor the
      // CustomAppearance payload is applied, even if the payload is non-empty.
      if (string.Empty != chart.ChartAppearance)
      {
        // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is not a
        // member of ChartAppearanceStyle. The name normally comes from ApplyStyle, which stores
        // style.ToString(), so a value saved by this class parses back to the same member.
        Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle style = (Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle)System.Enum.Parse(typeof(Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle), chart.ChartAppearance);
        // ApplyStyle runs before the custom payload is loaded. Swapping these two steps would let
        // the style overwrite the user's custom settings.
        ChartAppearance2.ApplyStyle(chart, style);
        // The custom payload is only considered when a style was also saved, because this check
        // sits inside the ChartAppearance branch.
        if (string.Empty != chart.CustomAppearance)
        {
          // The StringBuilder only collects the decoded characters so they can be turned into one
          // string for the StringReader below.
          System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
          // Base64 text becomes bytes and then ASCII characters. Convert.FromBase64String throws
          // FormatException on malformed input, and ASCII decoding replaces any byte above 127
          // with '?', so the payload must be plain ASCII to survive the round trip.
          stringBuilder.Append(System.Text.Encoding.ASCII.GetChars(System.Convert.FromBase64String(chart.CustomAppearance)));
          // The serializer reads from a TextReader, so the decoded string is wrapped in a
          // StringReader rather than written to a file or stream.
          System.IO.StringReader s = new System.IO.StringReader(stringBuilder.ToString());
          // Limits the load to the properties listed in CustomAppearanceContent, so the payload
          // cannot change anything outside that list.
          chart.Serializer.SerializableContent = chart.CustomAppearanceContent;
          // Loads the decoded text into the chart while the filter from the previous step is in
          // effect.
          chart.Serializer.Load(s);
          // Clears the filter again so that later serializer calls, such as those in ApplyStyle,
          // start without this restriction.
          chart.Serializer.SerializableContent = string.Empty;
        }
      }
    }
    /// <summary>
    /// Builds a 16x16 swatch for a style by splitting it into up to six vertical stripes, each
    /// filled with a color sampled from the style's palette. The caller receives the Bitmap and
    /// owns it; only the Graphics object is disposed here.
    /// </summary>
    public static System.Drawing.Image CreatePreviewImage(Dundas.Olap.WebUIControls.Chart chart, Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle style)
    {
      // A fixed 16x16 size; the stripe widths and the border drawn at the end are computed from
      // it.
      System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(16, 16);
      using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
      {
        // Default is the fallback for any style value that has no case below, including the enum's
        // zero value.
        Dundas.Olap.WebUIControls.ChartColorPalette palette = Dundas.Olap.WebUIControls.ChartColorPalette.Default;
        switch (style)
        {
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.AcidWash:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.AcidWash;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.ArtDeco:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.ArtDeco;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Berry:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.Berry;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Chocolate:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.Chocolate;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Dundas:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.Dundas;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.DundasDark:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.DundasDark;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.EarthTones:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.EarthTones;
            break;
          // Several styles map to a palette with a different name, such as ExcelLike to Excel
          // here. The Apply method for each style picks the same palette, so a swatch matches the
          // palette the chart actually receives.
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.ExcelLike:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.Excel;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Fire:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.Fire;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.GrayScale:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.GrayScale;
            break;
          // GreenBlue uses the SeaGreen palette, the same one ApplyGreenBlue assigns.
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.GreenBlue:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.SeaGreen;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Kindergarten:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.Kindergarten;
            break;
          // LightSteelBlue uses the Pastel palette, matching ApplyLightSteelBlue.
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.LightSteelBlue:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.Pastel;
            break;
          // LightBeige uses the Light palette, matching ApplyLightBeige.
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.LightBeige:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.Light;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.MidDay:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.MidDay;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.MilkShake:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.MilkShake;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.RainbowVapors:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.RainbowVapors;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.SemiTransparent:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.SemiTransparent;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Tanzanite:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.Tanzanite;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Vegas:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.Vegas;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.WaterLilies:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.WaterLilies;
            break;
          case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Tan:
            palette = Dundas.Olap.WebUIControls.ChartColorPalette.Tan;
            break;
        }
        // Gets the concrete colors of the chosen palette; the stripe count and sampling stride
        // below both depend on how many colors come back.
        System.Drawing.Color[] paletteColors = Dundas.Charting.WebControl.Utilities.ChartPaletteColors.GetPaletteColors(palette);
        // num becomes the number of stripes: the palette size, capped at six.
        int num = paletteColors.Length;
        if (num > 6)
        {
          num = 6;
        }
        // num2 is the stride between sampled colors. With 12 colors, num is 6 and num2 is 2, so
        // colors 0, 2, 4, 6, 8 and 10 are shown. With 10 colors the integer division gives 1, so
        // colors 0 to 5 are shown. With 4 colors there are 4 stripes with stride 1.
        int num2 = paletteColors.Length / num;
        // The integer Rectangle covering the whole bitmap converts implicitly to RectangleF, which
        // allows fractional stripe widths.
        System.Drawing.RectangleF rectangleF = new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), bitmap.Size);
        System.Drawing.RectangleF rect = rectangleF;
        // Each stripe gets an equal float share of the width: with six stripes, 16 / 6 ≈ 2.667
        // pixels.
        rect.Width = rectangleF.Width / (float)num;
        for (int i = 0; i < num; i++)
        {
          // The last stripe is stretched to the right edge so that accumulated float rounding
          // cannot leave an unpainted column. With six stripes it starts at about 13.333 and gets
          // width 16 − 13.333 ≈ 2.667.
          if (i == num - 1)
          {
            rect.Width = rectangleF.Right - rect.X;
          }
          // The sampled index i * num2 is at most (num − 1) * num2, which stays below the palette
          // length. For 12 colors the largest index is 5 * 2 = 10.
          using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(paletteColors[i * num2]))
          {
            graphics.FillRectangle(brush, rect);
          }
          // Moves to the next stripe by starting it where the current one ends.
          rect.X = rect.Right;
          // Restores the normal stripe width after the last-stripe adjustment; this matters only
          // if the loop were to continue.
          rect.Width = rectangleF.Width / (float)num;
        }
        // A 1-pixel black outline; corners at 0 and 15 keep the pen inside the 16x16 bitmap.
        graphics.DrawRectangle(System.Drawing.Pens.Black, 0, 0, 15, 15);
      }
      // The Graphics is already disposed at this point, but the Bitmap itself stays valid and is
      // returned to the caller.
      return bitmap;
    }
    /// <summary>
    /// Switches a chart to a style. It resets colors, clears the series attributes that the style
    /// methods write, resets a selected set of properties through the serializer, and records the
    /// style name. It then calls the matching private method and finally hides the X-axis minor
    /// tick marks in every area. Both ApplySavedAppearance and outside callers can use it directly.
    /// </summary>
    public static void ApplyStyle(Dundas.Olap.WebUIControls.Chart chart, Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle style)
    {
      // The color table is reset before the early return, so choosing the enum's zero value still
      // clears earlier colors but changes nothing else.
      chart.ResetColorTable();
      // The zero value of ChartAppearanceStyle means no style. The method returns without updating
      // ChartAppearance, so the previously stored name remains on the chart.
      if (style == default(Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle))
      {
        return;
      }
      // Stores the style name. ApplySavedAppearance later parses it back with Enum.Parse, so it
      // must remain the exact enum member name.
      chart.ChartAppearance = style.ToString();
      // Clears per-series leftovers from any previous style so that each style method starts from
      // the same state.
      foreach (Dundas.Olap.WebUIControls.Series series in chart.Series)
      {
        // Removes the series attribute whose key the style methods later set with the first
        // encoded key. Styles that never set it leave it absent afterwards.
        if (series.IsAttributeSet(StringDecoder.a("ᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")))
        {
          series.DeleteAttribute(StringDecoder.a("ᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ"));
        }
        // Removes the second series attribute. Several style methods set it again, but only for
        // series in the two-name chart-type group.
        if (series.IsAttributeSet(StringDecoder.a("ᒹᓒᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")))
        {
          series.DeleteAttribute(StringDecoder.a("ᒹᓒᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ"));
        }
        // Resets every series gradient. A style that sets no gradient for some chart types
        // therefore leaves those series with no gradient instead of the previous style's gradient.
        series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.None;
      }
      // Restricts the serializer to the property list in this encoded string, so the Reset call
      // further down only affects those properties.
      chart.Serializer.SerializableContent = StringDecoder.a("ᒓᒗᒷᓊᓖᓎᒕᒉᒓᒗᒫᓊᓌᓔᒓᒕᒉᒓᒗᒫᓘᓛᓍᓎᓛᒓᒕᒉᒓᒗᒵᓒᓗᓎᒓᒕᒉᒓᒗᒹᓊᓕᓎᓝᓝᓎᒕᒉᒓᒗᒯᓘᓗᓝᒓᒕᒉᒓᒗᒬᓘᓕᓘᓛᒕᒉᒓᒗᒼᓑᓊᓍᓘᓠᒓᒕᒉᒓᒗᒶᓊᓛᓔᓎᓛᒬᓘᓕᓘᓛᒕᒉᒓᒗᒶᓊᓛᓔᓎᓛᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛᒕᒉᒓᒗᒶᓊᓛᓔᓎᓛᒲᓖᓊᓐᓎᒕᒉᒓᒗᒶᓊᓛᓔᓎᓛᒲᓖᓊᓐᓎᒽᓛᓊᓗᓜᓙᒬᓘᓕᓘᓛᒕᒉᒓᒗᒪᓗᓝᓒᒪᓕᓒᓊᓜᓒᓗᓐᒕᒉᒓᒗᒯᓘᓗᓝᒬᓘᓕᓘᓛᒕᒉᒓᒗᒫᓘᓛᓍᓎᓛᒼᓔᓒᓗᒕᒉᒓᒗᒼᓔᓒᓗᒼᓝᓢᓕᓎᒓ");
      // Sets the non-serializable content list that goes with the filter above; both lists stay in
      // force until they are cleared after Reset.
      chart.Serializer.NonSerializableContent = StringDecoder.a("ᒼᓞᓋᒪᓡᓒᓜᒗᒷᓊᓖᓎᒕᒉᒬᓑᓊᓛᓝᒗᓀᓒᓍᓝᓑᒕᒉᒬᓑᓊᓛᓝᒗᒱᓎᓒᓐᓑᓝᒕᒉᒬᓑᓊᓛᓝᒗᒼᓒᓣᓎᒕᒉᒼᓎᓛᓒᓎᓜᒗᒹᓘᓒᓗᓝᓜᒕᒉᒭᓊᓝᓊᒹᓘᓒᓗᓝᒗᒓᒕᒉᒓᒗᒾᓗᓞᓜᓎᓍᒬᓘᓕᓘᓛᒕᒉᒓᒗᒯᓘᓗᓝᒕᒉᒓᒗᒯᓘᓗᓝᒪᓗᓐᓕᓎᒕᒉᒓᒗᒯᓛᓊᓖᓎᒓᒕᒉᒓᒗᒹᓊᓐᓎᒬᓘᓕᓘᓛᒓᒕᒉᒓᒗᒵᓎᓐᓎᓗᓍᓜᒕᒉᒓᒗᒬᓞᓜᓝᓘᓖᒲᓝᓎᓖᓜᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒷᓊᓖᓎᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒬᓘᓕᓘᓛᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒫᓊᓌᓔᒓᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒫᓘᓛᓍᓎᓛᒓᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒵᓒᓗᓎᒓᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒯᓘᓗᓝᒓᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒼᓑᓊᓍᓘᓠᒓᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒶᓊᓛᓔᓎᓛᒬᓘᓕᓘᓛᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒶᓊᓛᓔᓎᓛᒫᓘᓛᓍᓎᓛᒬᓘᓕᓘᓛᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒶᓊᓛᓔᓎᓛᒲᓖᓊᓐᓎᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒶᓊᓛᓔᓎᓛᒲᓖᓊᓐᓎᒽᓛᓊᓗᓜᓙᒬᓘᓕᓘᓛᒕᒉᒵᓎᓐᓎᓗᓍᒲᓝᓎᓖᒗᒯᓘᓗᓝᒬᓘᓕᓘᓛ");
      // Runs the serializer reset while both content lists are set, so it is limited to the
      // properties those lists select.
      chart.Serializer.Reset();
      // Both content lists are cleared right after the reset so that later serializer use, such as
      // the custom appearance load in ApplySavedAppearance, does not inherit them.
      chart.Serializer.SerializableContent = "";
      chart.Serializer.NonSerializableContent = "";
      // Dispatches to the style method. A value with no case here gets only the reset above and
      // the tick-mark change below.
      switch (style)
      {
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.AcidWash:
          ChartAppearance2.ApplyAcidWash(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.ArtDeco:
          ChartAppearance2.ApplyArtDeco(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Berry:
          ChartAppearance2.ApplyBerry(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Chocolate:
          ChartAppearance2.ApplyChocolate(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Dundas:
          ChartAppearance2.ApplyDundas(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.DundasDark:
          ChartAppearance2.ApplyDundasDark(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.EarthTones:
          ChartAppearance2.ApplyEarthTones(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.ExcelLike:
          ChartAppearance2.ApplyExcelLike(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Fire:
          ChartAppearance2.ApplyFire(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.GrayScale:
          ChartAppearance2.ApplyGrayScale(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.GreenBlue:
          ChartAppearance2.ApplyGreenBlue(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Kindergarten:
          ChartAppearance2.ApplyKindergarten(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.LightSteelBlue:
          ChartAppearance2.ApplyLightSteelBlue(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.LightBeige:
          ChartAppearance2.ApplyLightBeige(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.MilkShake:
          ChartAppearance2.ApplyMilkShake(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.RainbowVapors:
          ChartAppearance2.ApplyRainbowVapors(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.SemiTransparent:
          ChartAppearance2.ApplySemiTransparent(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Tanzanite:
          ChartAppearance2.ApplyTanzanite(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Tan:
          ChartAppearance2.ApplyTan(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.Vegas:
          ChartAppearance2.ApplyVegas(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.WaterLilies:
          ChartAppearance2.ApplyWaterLilies(chart);
          break;
        case Dundas.Olap.WebUIControls.Commands.ChartAppearanceStyle.MidDay:
          ChartAppearance2.ApplyMidDay(chart);
          break;
      }
      // Runs after the style method, so it overrides any minor tick color a style sets on AxisX.
      // ApplyTan, for example, assigns a semi-transparent black that ends up transparent.
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        chartArea.AxisX.MinorTickMark.LineColor = System.Drawing.Color.Transparent;
      }
    }
    /// <summary>
    /// Tan style: a near-white chart with a silver 2-pixel border and an embossed toolbar. Areas
    /// get a white-to-antique-white vertical gradient with dark, semi-transparent axes on the
    /// primary pair and white on the secondary pair. Series get a translucent black border, and a
    /// few chart-type groups receive extra treatment.
    /// </summary>
    private static void ApplyTan(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.Tan;
      // FromArgb with three arguments is fully opaque: (250, 250, 250) is a very light gray.
      chart.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
      chart.BackGradientEndColor = System.Drawing.Color.Lavender;
      chart.BorderLineColor = System.Drawing.Color.Silver;
      chart.BorderLineWidth = 2;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.SteelBlue;
      // Four-argument FromArgb puts alpha first: (100, 0, 0, 0) is black at 100 of 255, roughly 39
      // percent opaque.
      chart.BorderSkin.FrameBorderColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.LightBlue;
      chart.BorderSkin.PageColor = System.Drawing.Color.Transparent;
      chart.BorderSkin.FrameBorderWidth = 2;
      chart.UI.Toolbar.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Emboss;
      chart.UI.Toolbar.BorderColor = System.Drawing.Color.LightSlateGray;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        // Area settings are applied to every area in the chart, not just the ones that hold
        // series.
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.White : System.Drawing.Color.White);
        chartArea.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
        chartArea.BackGradientEndColor = System.Drawing.Color.AntiqueWhite;
        // Alpha 50 white gives a faint light border around the plot area.
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(50, 255, 255, 255) : System.Drawing.Color.FromArgb(50, 255, 255, 255));
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.Solid);
        chartArea.BorderWidth = 0;
        // Primary axes use black at alpha 220, which is nearly opaque; grid lines use 40 for major
        // and 70 for minor lines.
        chartArea.AxisX.LineColor = System.Drawing.Color.FromArgb(220, 0, 0, 0);
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(40, 0, 0, 0);
        chartArea.AxisX.MajorGrid.LineWidth = 2;
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(70, 0, 0, 0);
        chartArea.AxisX.MajorTickMark.LineColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
        // The minor tick size set here takes effect, but the minor tick color on AxisX is replaced
        // by transparent when ApplyStyle finishes.
        chartArea.AxisX.MinorTickMark.Size = 2f;
        chartArea.AxisX.MinorTickMark.LineColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
        chartArea.AxisX.LabelStyle.FontColor = System.Drawing.Color.FromArgb(220, 0, 0, 0);
        chartArea.AxisY.LineColor = System.Drawing.Color.FromArgb(220, 0, 0, 0);
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(40, 0, 0, 0);
        chartArea.AxisY.MajorGrid.LineWidth = 2;
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(70, 0, 0, 0);
        chartArea.AxisY.MajorTickMark.LineColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
        chartArea.AxisY.MinorTickMark.Size = 2f;
        chartArea.AxisY.MinorTickMark.LineColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
        chartArea.AxisY.LabelStyle.FontColor = System.Drawing.Color.FromArgb(220, 0, 0, 0);
        // The secondary axes are drawn in white and translucent white, unlike the dark primary
        // axes.
        chartArea.AxisX2.LineColor = System.Drawing.Color.White;
        chartArea.AxisX2.MajorGrid.LineColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
        chartArea.AxisX2.MinorGrid.LineColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);
        chartArea.AxisX2.MajorTickMark.LineColor = System.Drawing.Color.White;
        chartArea.AxisX2.MinorTickMark.LineColor = System.Drawing.Color.White;
        chartArea.AxisX2.LabelStyle.FontColor = System.Drawing.Color.White;
        chartArea.AxisY2.LineColor = System.Drawing.Color.White;
        chartArea.AxisY2.MajorGrid.LineColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
        chartArea.AxisY2.MinorGrid.LineColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);
        chartArea.AxisY2.MajorTickMark.LineColor = System.Drawing.Color.White;
        chartArea.AxisY2.MinorTickMark.LineColor = System.Drawing.Color.White;
        chartArea.AxisY2.LabelStyle.FontColor = System.Drawing.Color.White;
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        // Legends get a pale blue background with a slate border and a 1-pixel shadow.
        legend.BackColor = System.Drawing.Color.FromArgb(237, 244, 247);
        legend.BorderColor = System.Drawing.Color.LightSlateGray;
        legend.ShadowOffset = 1;
      }
      // An index loop over Series; the body only changes properties and never adds or removes
      // series.
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        series.BorderColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
        // Writes the first series attribute under the same key that ApplyStyle deleted, with the
        // value this style and several others use.
        series[StringDecoder.a("ᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒵᓒᓐᓑᓝᒽᓘᒭᓊᓛᓔ");
        // string.Compare is case-sensitive, so a ChartType spelled with different case matches no
        // group. Series in the four-name group skip both inner branches and keep the gradient set
        // to none by ApplyStyle.
        if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
        {
          // The six-name group loses its shadow and gets a top-to-bottom gradient.
          if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
          {
            series.ShadowOffset = 0;
            series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
          }
          else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
          {
            series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.None;
            series[StringDecoder.a("ᒹᓒᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒬᓘᓗᓌᓊᓟᓎ");
          }
        }
      }
    }
    /// <summary>
    /// Tanzanite style: a soft green chart and toolbar with an embossed skin. Areas get a pale
    /// green back color, a 1-pixel shadow and dashed major grids. The series branches follow the
    /// same four-, six- and two-name group pattern as ApplyTan.
    /// </summary>
    private static void ApplyTanzanite(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.Tanzanite;
      chart.BackColor = System.Drawing.Color.FromArgb(200, 215, 200);
      chart.BorderLineColor = System.Drawing.Color.LightSlateGray;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.SteelBlue;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.LightBlue;
      chart.BorderSkin.PageColor = System.Drawing.Color.WhiteSmoke;
      chart.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Emboss;
      chart.UI.Toolbar.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Emboss;
      chart.UI.Toolbar.BackColor = System.Drawing.Color.FromArgb(200, 215, 200);
      chart.UI.Toolbar.BorderColor = System.Drawing.Color.LightSlateGray;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        // Both branches give the same pale green, so 3D and flat areas look alike in this style.
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(220, 235, 220) : System.Drawing.Color.FromArgb(220, 235, 220));
        chartArea.BackGradientEndColor = System.Drawing.Color.FromArgb(237, 237, 247);
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.LightSlateGray : System.Drawing.Color.LightSlateGray);
        // A 1-pixel area shadow; several other styles set the area shadow to 0 or 2.
        chartArea.ShadowOffset = 1;
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.Solid);
        // Major grids are dashed black at alpha 100; minor grids are much fainter at alpha 25.
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
        chartArea.AxisX.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(25, 0, 0, 0);
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
        chartArea.AxisY.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(25, 0, 0, 0);
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.FromArgb(237, 244, 247);
        legend.BorderColor = System.Drawing.Color.LightSlateGray;
        legend.ShadowOffset = 1;
      }
      // Same per-series logic as ApplyTan: translucent border, the first attribute set, and
      // group-based gradient and shadow changes.
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        series.BorderColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
        series[StringDecoder.a("ᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒵᓒᓐᓑᓝᒽᓘᒭᓊᓛᓔ");
        // Four-name-group series are left after the shared settings; only the other groups are
        // changed further.
        if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
        {
          if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
          {
            series.ShadowOffset = 0;
            series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
          }
          else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
          {
            series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.None;
            series[StringDecoder.a("ᒹᓒᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒬᓘᓗᓌᓊᓟᓎ");
          }
        }
      }
    }
    /// <summary>
    /// Vegas style: a black chart with a lavender gradient end color, dark gray area backgrounds
    /// and white axes, labels and legend text. Every series starts with a 1-pixel shadow and a
    /// vertical-center gradient. Chart-type groups then override that gradient or shadow, and a
    /// series of the two-name group also outlines its own chart area in white.
    /// </summary>
    private static void ApplyVegas(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.Vegas;
      chart.BackColor = System.Drawing.Color.Black;
      chart.BackGradientEndColor = System.Drawing.Color.Lavender;
      chart.BorderLineColor = System.Drawing.Color.DimGray;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderLineWidth = 2;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.SteelBlue;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.LightBlue;
      chart.BorderSkin.PageColor = System.Drawing.Color.Transparent;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        // A zero wall width removes the thickness of the 3D walls of each area.
        chartArea.Area3DStyle.WallWidth = 0;
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.DarkGray : System.Drawing.Color.DarkGray);
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(50, 255, 255, 255) : System.Drawing.Color.FromArgb(50, 255, 255, 255));
        chartArea.BorderWidth = 0;
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.Solid);
        // White axis lines and labels keep the axes readable against the dark area background.
        chartArea.AxisX.LineColor = System.Drawing.Color.White;
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);
        chartArea.AxisX.MajorTickMark.LineColor = System.Drawing.Color.White;
        chartArea.AxisX.LabelStyle.FontColor = System.Drawing.Color.White;
        chartArea.AxisY.LineColor = System.Drawing.Color.White;
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);
        chartArea.AxisY.MajorTickMark.LineColor = System.Drawing.Color.White;
        chartArea.AxisY.MinorTickMark.LineColor = System.Drawing.Color.White;
        chartArea.AxisY.LabelStyle.FontColor = System.Drawing.Color.White;
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        // A transparent legend background lets the black chart show through, and white text keeps
        // the legend readable.
        legend.BackColor = System.Drawing.Color.Transparent;
        legend.BorderColor = System.Drawing.Color.FromArgb(165, 255, 255, 255);
        legend.BackGradientEndColor = System.Drawing.Color.FromArgb(160, 255, 255, 255);
        legend.BorderColor = System.Drawing.Color.FromArgb(165, 255, 255, 255);
        legend.FontColor = System.Drawing.Color.White;
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        // These defaults apply to every series; the branches below only override them per group.
        series.ShadowOffset = 1;
        series.BorderColor = System.Drawing.Color.FromArgb(180, 255, 255, 255);
        series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.VerticalCenter;
        series[StringDecoder.a("ᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒵᓒᓐᓑᓝᒽᓘᒭᓊᓛᓔ");
        // The four-name group uses a horizontal-center gradient instead of the vertical-center
        // default.
        if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) == 0)
        {
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.HorizontalCenter;
        }
        else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
        {
          series.ShadowOffset = 0;
        }
        else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
        {
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.None;
          series[StringDecoder.a("ᒹᓒᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒬᓘᓗᓌᓊᓟᓎ");
          // Looks up the area by the series' own ChartArea name and gives it a 1-pixel white
          // border, so only areas holding such a series are outlined.
          chart.ChartAreas[series.ChartArea].BorderWidth = 1;
          chart.ChartAreas[series.ChartArea].BorderColor = System.Drawing.Color.White;
        }
      }
    }
    /// <summary>
    /// AcidWash style: a chart with a diagonal gradient to light steel blue, a transparent toolbar
    /// with no border style, and opaque white areas with slate borders. Series get a dark border
    /// and a white gradient end whose direction depends on the chart-type group. A series of the
    /// two-name group makes every area in the chart transparent.
    /// </summary>
    private static void ApplyAcidWash(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.AcidWash;
      chart.BackGradientType = Dundas.Olap.WebUIControls.GradientType.DiagonalLeft;
      chart.BackGradientEndColor = System.Drawing.Color.LightSteelBlue;
      chart.BorderLineColor = System.Drawing.Color.LightSlateGray;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.SteelBlue;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.LightBlue;
      // NotSet removes the toolbar border style instead of choosing a specific line style.
      chart.UI.Toolbar.BorderStyle = Dundas.Olap.WebUIControls.ChartDashStyle.NotSet;
      chart.UI.Toolbar.BackColor = System.Drawing.Color.Transparent;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        // Alpha 255 makes the white area fully opaque, the same as Color.White.
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(255, 255, 255, 255) : System.Drawing.Color.FromArgb(255, 255, 255, 255));
        chartArea.BackGradientEndColor = System.Drawing.Color.White;
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.LightSlateGray : System.Drawing.Color.LightSlateGray);
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.Solid);
        chartArea.ShadowOffset = 0;
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(65, 0, 0, 0);
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(30, 0, 0, 0);
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(65, 0, 0, 0);
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(30, 0, 0, 0);
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        // Alpha 50 white gives a mostly see-through legend background.
        legend.BackColor = System.Drawing.Color.FromArgb(50, 255, 255, 255);
        legend.BorderColor = System.Drawing.Color.LightSlateGray;
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        // The series defaults here (border, white gradient end, top-to-bottom gradient, 1-pixel
        // width) apply before the type checks; the checks only replace the gradient type or
        // shadow.
        series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
        series.BackGradientEndColor = System.Drawing.Color.White;
        series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
        series.BorderWidth = 1;
        // This method tests groups positively: the four-name group gets a diagonal-right gradient,
        // and series matching no group keep top-to-bottom.
        if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) == 0)
        {
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.DiagonalRight;
        }
        else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
        {
          series.ShadowOffset = 0;
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
        }
        else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
        {
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.None;
          // This loop covers every area, not just the series' own. A single series of the two-name
          // group therefore makes all areas transparent, including areas that hold other chart
          // types.
          foreach (Dundas.Olap.WebUIControls.ChartArea chartArea2 in chart.ChartAreas)
          {
            chartArea2.BackColor = System.Drawing.Color.Transparent;
            chartArea2.BorderColor = System.Drawing.Color.Transparent;
          }
        }
      }
    }
    /// <summary>
    /// ArtDeco style: a vertical hatch over a top-to-bottom teal gradient on the chart, raised
    /// skins and dashed 2-pixel area and legend borders. Series get a dashed border, a wide
    /// diagonal hatch, a soft shadow, and the first attribute set to a value different from
    /// ApplyTan's. As in ApplyAcidWash, a series of the two-name group makes all areas transparent.
    /// </summary>
    private static void ApplyArtDeco(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.ArtDeco;
      chart.BackColor = System.Drawing.Color.FromArgb(190, 220, 215);
      chart.BackHatchStyle = Dundas.Olap.WebUIControls.ChartHatchStyle.Vertical;
      chart.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
      chart.BackGradientEndColor = System.Drawing.Color.FromArgb(180, 210, 210);
      chart.BorderLineColor = System.Drawing.Color.LightSlateGray;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.SteelBlue;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.LightBlue;
      chart.BorderSkin.PageColor = System.Drawing.Color.AliceBlue;
      chart.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Raised;
      chart.UI.Toolbar.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Raised;
      chart.UI.Toolbar.BorderColor = System.Drawing.Color.LightSlateGray;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        // Alpha 220 gives a nearly opaque pale blue, which fades toward the fully transparent
        // gradient end color set next.
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(220, 230, 240, 255) : System.Drawing.Color.FromArgb(220, 230, 240, 255));
        chartArea.BackGradientEndColor = System.Drawing.Color.FromArgb(0, 230, 240, 255);
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.LightSlateGray : System.Drawing.Color.LightSlateGray);
        // This assignment is followed by a Dash assignment a few lines later; the later value is
        // the one the area keeps.
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.Solid);
        chartArea.BorderWidth = 2;
        chartArea.BorderStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.ShadowOffset = 0;
        // Grids are 2 pixels wide and very faint: alpha 30 for major and 10 for minor lines.
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(30, 0, 0, 0);
        chartArea.AxisX.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisX.MajorGrid.LineWidth = 2;
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(10, 0, 0, 0);
        chartArea.AxisX.MinorGrid.LineWidth = 2;
        chartArea.AxisX.MajorTickMark.LineColor = System.Drawing.Color.FromArgb(150, 0, 0, 0);
        chartArea.AxisX.MajorTickMark.LineWidth = 2;
        chartArea.AxisX.LabelStyle.FontColor = System.Drawing.Color.FromArgb(180, 0, 0, 0);
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(30, 0, 0, 0);
        chartArea.AxisY.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisY.MajorGrid.LineWidth = 2;
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(10, 0, 0, 0);
        chartArea.AxisY.MinorGrid.LineWidth = 2;
        chartArea.AxisY.MajorTickMark.LineColor = System.Drawing.Color.FromArgb(150, 0, 0, 0);
        chartArea.AxisY.MajorTickMark.LineWidth = 2;
        // Only AxisY receives a minor tick color here; the AxisX minor tick is made transparent by
        // ApplyStyle in any case.
        chartArea.AxisY.MinorTickMark.LineColor = System.Drawing.Color.FromArgb(75, 0, 0, 0);
        chartArea.AxisY.LabelStyle.FontColor = System.Drawing.Color.FromArgb(180, 0, 0, 0);
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.FromArgb(220, 230, 240, 255);
        legend.BorderColor = System.Drawing.Color.LightSlateGray;
        legend.BorderStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        legend.BorderWidth = 2;
        // Legends get a dashed 2-pixel slate border and a gradient end of translucent white.
        legend.BackGradientEndColor = System.Drawing.Color.FromArgb(180, 255, 255, 255);
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        series.ShadowOffset = 1;
        // Alpha 64 black gives a soft shadow at the 1-pixel offset set on the previous line.
        series.ShadowColor = System.Drawing.Color.FromArgb(64, 0, 0, 0);
        series.BorderColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
        series.BackGradientEndColor = System.Drawing.Color.White;
        series.BorderStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        series.BackHatchStyle = Dundas.Olap.WebUIControls.ChartHatchStyle.WideUpwardDiagonal;
        // Sets the first attribute to a value that differs from the one ApplyTan uses;
        // ApplyMilkShake uses this same value.
        series[StringDecoder.a("ᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒬᓢᓕᓒᓗᓍᓎᓛ");
        // The four-name group gets a horizontal-center gradient; the six-name group loses its
        // shadow and gets a top-to-bottom gradient.
        if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) == 0)
        {
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.HorizontalCenter;
        }
        else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
        {
          series.ShadowOffset = 0;
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
        }
        else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
        {
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.None;
          // Every area is cleared, not just the series' own area.
          foreach (Dundas.Olap.WebUIControls.ChartArea chartArea2 in chart.ChartAreas)
          {
            chartArea2.BackColor = System.Drawing.Color.Transparent;
            chartArea2.BorderColor = System.Drawing.Color.Transparent;
          }
        }
      }
    }
    /// <summary>
    /// DundasDark style: a blue-gray chart with an embossed skin and a dark blue border, slate-gray
    /// areas with dotted translucent borders, and white axes. Grid alpha depends on whether the
    /// area is 3D. Series get a white translucent border and a gray gradient end with no gradient
    /// type. A series of the two-name group sets the second attribute and makes every area
    /// transparent.
    /// </summary>
    private static void ApplyDundasDark(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.DundasDark;
      chart.BackColor = System.Drawing.Color.FromArgb(150, 165, 180);
      chart.BackGradientEndColor = System.Drawing.Color.White;
      chart.BorderLineColor = System.Drawing.Color.FromArgb(26, 59, 105);
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.CornflowerBlue;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.CornflowerBlue;
      chart.BorderSkin.PageColor = System.Drawing.Color.Gray;
      chart.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Emboss;
      // The toolbar skin's page color is transparent, so the area around the toolbar skin shows
      // the surface behind it.
      chart.UI.Toolbar.BorderSkin.PageColor = System.Drawing.Color.Transparent;
      chart.UI.Toolbar.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Emboss;
      chart.UI.Toolbar.BorderColor = System.Drawing.Color.FromArgb(26, 59, 105);
      chart.UI.Toolbar.BackColor = System.Drawing.Color.FromArgb(180, 195, 210);
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.LightSlateGray : System.Drawing.Color.LightSlateGray);
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(50, 255, 255, 255) : System.Drawing.Color.FromArgb(50, 255, 255, 255));
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Dot : Dundas.Olap.WebUIControls.ChartDashStyle.Dot);
        chartArea.BorderWidth = 1;
        chartArea.AxisX.LineColor = System.Drawing.Color.White;
        // In 3D areas the grids are fainter: major 100 against 150 and minor 50 against 75, which
        // offsets the extra drawing that 3D walls add.
        chartArea.AxisX.MajorGrid.LineColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(100, 255, 255, 255) : System.Drawing.Color.FromArgb(150, 255, 255, 255));
        chartArea.AxisX.MinorGrid.LineColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(50, 255, 255, 255) : System.Drawing.Color.FromArgb(75, 255, 255, 255));
        chartArea.AxisX.MajorTickMark.LineColor = System.Drawing.Color.White;
        chartArea.AxisX.LabelStyle.FontColor = System.Drawing.Color.White;
        // Secondary axes use opaque silver grids, while the primary axes use translucent white.
        chartArea.AxisX2.MajorGrid.LineColor = System.Drawing.Color.Silver;
        chartArea.AxisX2.MinorGrid.LineColor = System.Drawing.Color.Silver;
        chartArea.AxisY.LineColor = System.Drawing.Color.White;
        chartArea.AxisY.MajorGrid.LineColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(100, 255, 255, 255) : System.Drawing.Color.FromArgb(150, 255, 255, 255));
        chartArea.AxisY.MinorGrid.LineColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(50, 255, 255, 255) : System.Drawing.Color.FromArgb(75, 255, 255, 255));
        chartArea.AxisY.MajorTickMark.LineColor = System.Drawing.Color.White;
        chartArea.AxisY.MinorTickMark.LineColor = System.Drawing.Color.White;
        chartArea.AxisY.LabelStyle.FontColor = System.Drawing.Color.White;
        chartArea.AxisY2.MajorGrid.LineColor = System.Drawing.Color.Silver;
        chartArea.AxisY2.MinorGrid.LineColor = System.Drawing.Color.Silver;
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.LightSlateGray;
        legend.BorderColor = System.Drawing.Color.FromArgb(200, 255, 255, 255);
        legend.BorderWidth = 2;
        legend.BackGradientEndColor = System.Drawing.Color.FromArgb(180, 255, 255, 255);
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        series.BorderColor = System.Drawing.Color.FromArgb(180, 255, 255, 255);
        // No gradient type is set, so the gray gradient end color set next has no visible effect
        // unless a later step sets a gradient type.
        series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.None;
        series.BackGradientEndColor = System.Drawing.Color.Gray;
        series[StringDecoder.a("ᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒵᓒᓐᓑᓝᒽᓘᒭᓊᓛᓔ");
        // Four-name-group series keep the shared settings; the six-name group only loses its
        // shadow.
        if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
        {
          if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
          {
            series.ShadowOffset = 0;
          }
          else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
          {
            // The two-name group sets the second attribute key, then clears the background and
            // border of all areas in the chart.
            series[StringDecoder.a("ᒹᓒᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒬᓘᓗᓌᓊᓟᓎ");
            series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.None;
            foreach (Dundas.Olap.WebUIControls.ChartArea chartArea2 in chart.ChartAreas)
            {
              chartArea2.BackColor = System.Drawing.Color.Transparent;
              chartArea2.BorderColor = System.Drawing.Color.Transparent;
            }
          }
        }
      }
    }
    /// <summary>
    /// Kindergarten style: a diagonal lavender chart gradient, a raised skin on both chart and
    /// toolbar, white areas with slate borders, and translucent white legends. Series get a
    /// diagonal-left gradient and a solid translucent border. The first attribute is not set, so
    /// the value deleted by ApplyStyle stays absent.
    /// </summary>
    private static void ApplyKindergarten(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.Kindergarten;
      chart.BackGradientType = Dundas.Olap.WebUIControls.GradientType.DiagonalLeft;
      chart.BackGradientEndColor = System.Drawing.Color.Lavender;
      chart.BorderLineColor = System.Drawing.Color.LightSlateGray;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.SteelBlue;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.LightBlue;
      chart.BorderSkin.PageColor = System.Drawing.Color.Transparent;
      chart.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Raised;
      chart.UI.Toolbar.BorderColor = System.Drawing.Color.LightSlateGray;
      chart.UI.Toolbar.BackColor = System.Drawing.Color.White;
      chart.UI.Toolbar.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Raised;
      // The toolbar skin colors match the chart's own frame colors, steel blue fading to light
      // blue.
      chart.UI.Toolbar.BorderSkin.FrameBackColor = System.Drawing.Color.SteelBlue;
      chart.UI.Toolbar.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.LightBlue;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.White : System.Drawing.Color.White);
        chartArea.BackGradientEndColor = System.Drawing.Color.White;
        chartArea.BorderWidth = 1;
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.LightSlateGray : System.Drawing.Color.LightSlateGray);
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.Solid);
        // Grid lines are black at alpha 65 for major and 30 for minor lines, the same values
        // ApplyMidDay uses.
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(65, 0, 0, 0);
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(30, 0, 0, 0);
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(65, 0, 0, 0);
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(30, 0, 0, 0);
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
        legend.BorderColor = System.Drawing.Color.LightSlateGray;
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        series.BorderColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
        // Diagonal-left is the default gradient. The four-name group keeps it, because the outer
        // test skips that group.
        series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.DiagonalLeft;
        series.BorderStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
        if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
        {
          if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
          {
            // The six-name group loses its shadow and switches to a top-to-bottom gradient.
            series.ShadowOffset = 0;
            series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
          }
          else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
          {
            // The two-name group gets no gradient and the second attribute with the shared value;
            // areas are left unchanged in this style.
            series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.None;
            series[StringDecoder.a("ᒹᓒᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒬᓘᓗᓌᓊᓟᓎ");
          }
        }
      }
    }
    /// <summary>
    /// MilkShake style: a pink diagonal chart gradient, semi-transparent white areas with zero 3D
    /// wall width, and dark axis grids and labels. Series get a soft 1-pixel shadow and the same
    /// first-attribute value as ApplyArtDeco. The two-name group receives a second-attribute value
    /// that no other style in this class uses.
    /// </summary>
    private static void ApplyMilkShake(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.MilkShake;
      chart.BackColor = System.Drawing.Color.FromArgb(250, 230, 230);
      chart.BackGradientType = Dundas.Olap.WebUIControls.GradientType.DiagonalLeft;
      chart.BackGradientEndColor = System.Drawing.Color.FromArgb(255, 240, 240);
      chart.BorderLineColor = System.Drawing.Color.LightSlateGray;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.SteelBlue;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.LightBlue;
      chart.BorderSkin.PageColor = System.Drawing.Color.Transparent;
      chart.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Emboss;
      chart.UI.Toolbar.BackColor = System.Drawing.Color.FromArgb(255, 240, 240);
      chart.UI.Toolbar.BorderColor = System.Drawing.Color.FromArgb(75, 0, 0, 0);
      chart.UI.Toolbar.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Raised;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        // Alpha 100 white lets the pink chart gradient show through the plot area.
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(100, 255, 255, 255) : System.Drawing.Color.FromArgb(100, 255, 255, 255));
        chartArea.BackGradientEndColor = System.Drawing.Color.FromArgb(245, 224, 224);
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(100, 0, 0, 0) : System.Drawing.Color.FromArgb(100, 0, 0, 0));
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.Solid);
        // A zero wall width flattens the walls of 3D areas, as in ApplyVegas.
        chartArea.Area3DStyle.WallWidth = 0;
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(20, 0, 0, 0);
        // Major tick marks are 2 pixels wide in alpha 150 black; labels use alpha 180 so they
        // remain darker than the grid.
        chartArea.AxisY.MajorTickMark.LineColor = System.Drawing.Color.FromArgb(150, 0, 0, 0);
        chartArea.AxisY.MajorTickMark.LineWidth = 2;
        chartArea.AxisY.MinorTickMark.LineColor = System.Drawing.Color.FromArgb(75, 0, 0, 0);
        chartArea.AxisY.LabelStyle.FontColor = System.Drawing.Color.FromArgb(180, 0, 0, 0);
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(20, 0, 0, 0);
        chartArea.AxisX.MajorTickMark.LineColor = System.Drawing.Color.FromArgb(150, 0, 0, 0);
        chartArea.AxisX.MajorTickMark.LineWidth = 2;
        chartArea.AxisX.LabelStyle.FontColor = System.Drawing.Color.FromArgb(180, 0, 0, 0);
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);
        legend.BorderColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
        // The legend's gradient end color matches the area gradient end, so legends and areas fade
        // toward the same pink.
        legend.BackGradientEndColor = System.Drawing.Color.FromArgb(245, 224, 224);
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        series.ShadowOffset = 1;
        series.ShadowColor = System.Drawing.Color.FromArgb(64, 0, 0, 0);
        series.BorderColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
        // Writes the first attribute with the value ApplyArtDeco also uses.
        series[StringDecoder.a("ᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒬᓢᓕᓒᓗᓍᓎᓛ");
        if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) == 0)
        {
          // The four-name group gets a horizontal-center gradient, and the six-name group below
          // gets top-to-bottom without a shadow.
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.HorizontalCenter;
        }
        else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
        {
          series.ShadowOffset = 0;
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
        }
        else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
        {
          // The second attribute gets a value of its own here. The gradient is then cleared for
          // the two-name group, and areas stay as set above.
          series[StringDecoder.a("ᒹᓒᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒼᓘᓏᓝᒮᓍᓐᓎ");
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.None;
        }
      }
    }
    /// <summary>
    /// MidDay style: a white-smoke chart and toolbar, white areas with slate borders, faint grids,
    /// and white legends with a solid border. Series only get a translucent border and group-based
    /// shadow or gradient changes. A series of the two-name group clears every area.
    /// </summary>
    private static void ApplyMidDay(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.MidDay;
      chart.BackColor = System.Drawing.Color.WhiteSmoke;
      chart.BorderLineColor = System.Drawing.Color.LightSlateGray;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.SteelBlue;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.LightBlue;
      chart.BorderSkin.PageColor = System.Drawing.Color.Transparent;
      chart.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Emboss;
      chart.UI.Toolbar.BackColor = System.Drawing.Color.WhiteSmoke;
      chart.UI.Toolbar.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Emboss;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.White : System.Drawing.Color.White);
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.LightSlateGray : System.Drawing.Color.LightSlateGray);
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.Solid);
        // Grid lines are black at alpha 65 for major and 30 for minor lines.
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(65, 0, 0, 0);
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(30, 0, 0, 0);
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(65, 0, 0, 0);
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(30, 0, 0, 0);
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.White;
        legend.BorderColor = System.Drawing.Color.LightSlateGray;
        legend.BorderStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        series.BorderColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
        // The outer test excludes the four-name group, which then keeps only the border color set
        // above.
        if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
        {
          if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
          {
            series.ShadowOffset = 0;
          }
          else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
          {
            // The two-name group gets no gradient and makes all areas transparent; the second
            // attribute key is not set in this style.
            series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.None;
            foreach (Dundas.Olap.WebUIControls.ChartArea chartArea2 in chart.ChartAreas)
            {
              chartArea2.BackColor = System.Drawing.Color.Transparent;
              chartArea2.BorderColor = System.Drawing.Color.Transparent;
            }
          }
        }
      }
    }
    /// <summary>
    /// RainbowVapors style: a blue-gray chart and toolbar, pale blue areas with a 2-pixel shadow,
    /// dark semi-transparent axes, and matching legends. Series get a translucent border and shadow
    /// color with a top-to-bottom gradient by default. The group-specific changes below follow the
    /// ApplyMilkShake pattern.
    /// </summary>
    private static void ApplyRainbowVapors(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.RainbowVapors;
      chart.BackColor = System.Drawing.Color.FromArgb(160, 175, 190);
      chart.BorderLineColor = System.Drawing.Color.LightSlateGray;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.SteelBlue;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.LightBlue;
      chart.UI.Toolbar.BackColor = System.Drawing.Color.FromArgb(160, 175, 190);
      // NotSet clears the toolbar's border style.
      chart.UI.Toolbar.BorderStyle = Dundas.Olap.WebUIControls.ChartDashStyle.NotSet;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(214, 223, 235) : System.Drawing.Color.FromArgb(214, 223, 235));
        // A 2-pixel area shadow, matched by the 2-pixel legend shadow below.
        chartArea.ShadowOffset = 2;
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(200, 0, 0, 0) : System.Drawing.Color.FromArgb(200, 0, 0, 0));
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.Solid);
        // Axis lines and labels are alpha 200 black. Major grids at 160 are much darker than minor
        // grids at 50, which makes the major grid stand out.
        chartArea.AxisY.LineColor = System.Drawing.Color.FromArgb(200, 0, 0, 0);
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(160, 0, 0, 0);
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
        chartArea.AxisY.MajorTickMark.LineColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
        chartArea.AxisY.MinorTickMark.LineColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
        chartArea.AxisY.LabelStyle.FontColor = System.Drawing.Color.FromArgb(200, 0, 0, 0);
        chartArea.AxisX.LineColor = System.Drawing.Color.FromArgb(200, 0, 0, 0);
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(160, 0, 0, 0);
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
        chartArea.AxisX.MajorTickMark.LineColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
        chartArea.AxisX.LabelStyle.FontColor = System.Drawing.Color.FromArgb(200, 0, 0, 0);
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.FromArgb(214, 223, 235);
        legend.BorderColor = System.Drawing.Color.FromArgb(200, 0, 0, 0);
        legend.ShadowOffset = 2;
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        // Only the shadow color is set here; the shadow offset is left as it was, except that the
        // six-name group below sets it to 0.
        series.ShadowColor = System.Drawing.Color.FromArgb(64, 0, 0, 0);
        series.BorderColor = System.Drawing.Color.FromArgb(150, 0, 0, 0);
        series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
        if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) == 0)
        {
          // The four-name group gets a horizontal-center gradient; the two-name group gets none
          // plus the shared second-attribute value.
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.HorizontalCenter;
        }
        else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
        {
          series.ShadowOffset = 0;
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
        }
        else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
        {
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.None;
          series[StringDecoder.a("ᒹᓒᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒬᓘᓗᓌᓊᓟᓎ");
        }
      }
    }
    /// <summary>
    /// WaterLilies style: a diagonal light-steel-blue chart gradient, a transparent toolbar, and
    /// pale blue translucent areas with dashed major and minor grids. Series start with a
    /// vertical-center gradient and the shared first-attribute value, and chart-type groups then
    /// override that gradient or shadow.
    /// </summary>
    private static void ApplyWaterLilies(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.WaterLilies;
      chart.BackColor = System.Drawing.Color.LightSteelBlue;
      chart.BackGradientType = Dundas.Olap.WebUIControls.GradientType.DiagonalLeft;
      chart.BackGradientEndColor = System.Drawing.Color.FromArgb(210, 235, 250);
      chart.BorderLineColor = System.Drawing.Color.LightSlateGray;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.SteelBlue;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.LightBlue;
      chart.UI.Toolbar.BackColor = System.Drawing.Color.Transparent;
      chart.UI.Toolbar.BorderStyle = Dundas.Olap.WebUIControls.ChartDashStyle.NotSet;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        // Alpha 100 keeps the area mostly see-through over the chart gradient; the gradient end is
        // the same color at full opacity.
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(100, 235, 245, 255) : System.Drawing.Color.FromArgb(100, 235, 245, 255));
        chartArea.BackGradientEndColor = System.Drawing.Color.FromArgb(235, 245, 255);
        // A slate border is assigned first and then replaced on the next line by black at alpha
        // 200, which is the color the area keeps.
        chartArea.BorderColor = System.Drawing.Color.LightSlateGray;
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(200, 0, 0, 0) : System.Drawing.Color.FromArgb(200, 0, 0, 0));
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.Solid);
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(65, 0, 0, 0);
        // Every grid of both primary axes is dashed; only the alpha differs, 65 for major and 30
        // for minor lines.
        chartArea.AxisY.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(30, 0, 0, 0);
        chartArea.AxisY.MinorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(65, 0, 0, 0);
        chartArea.AxisX.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(30, 0, 0, 0);
        chartArea.AxisX.MinorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.FromArgb(200, 235, 245, 255);
        legend.BorderColor = System.Drawing.Color.LightSlateGray;
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
        // Vertical-center is the default gradient. The four-name group switches to
        // horizontal-center and the six-name group to top-to-bottom.
        series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.VerticalCenter;
        series[StringDecoder.a("ᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒵᓒᓐᓑᓝᒽᓘᒭᓊᓛᓔ");
        if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) == 0)
        {
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.HorizontalCenter;
        }
        else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
        {
          series.ShadowOffset = 0;
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
        }
        else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
        {
          // The two-name group drops the gradient and sets the second attribute; areas are not
          // changed in this style.
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.None;
          series[StringDecoder.a("ᒹᓒᓎᒭᓛᓊᓠᓒᓗᓐᒼᓝᓢᓕᓎ")] = StringDecoder.a("ᒬᓘᓗᓌᓊᓟᓎ");
        }
      }
    }
    /// <summary>
    /// EarthTones style: a tan top-to-bottom chart gradient, khaki-to-olive frame, and faint white
    /// areas whose border and axis lines depend on 3D. Series get a khaki gradient end with a
    /// vertical-center gradient and a 1-pixel shadow by default. A series of the two-name group
    /// clears every area.
    /// </summary>
    private static void ApplyEarthTones(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.EarthTones;
      chart.BackColor = System.Drawing.Color.FromArgb(220, 210, 175);
      chart.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
      chart.BackGradientEndColor = System.Drawing.Color.FromArgb(189, 178, 151);
      chart.BorderLineColor = System.Drawing.Color.Gray;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.Khaki;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.Olive;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(50, 255, 255, 255) : System.Drawing.Color.FromArgb(50, 255, 255, 255));
        // 3D areas get DarkGoldenrod at alpha 120 with a solid border. Flat areas get dark gray,
        // but with border style NotSet.
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(120, System.Drawing.Color.DarkGoldenrod) : System.Drawing.Color.FromArgb(64, 64, 64));
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.NotSet);
        chartArea.ShadowOffset = 0;
        // The four axis lines copy the area border color chosen just above, so this assignment
        // must stay after the border color is set.
        chartArea.AxisX.LineColor = chartArea.BorderColor;
        chartArea.AxisY.LineColor = chartArea.BorderColor;
        chartArea.AxisX2.LineColor = chartArea.BorderColor;
        chartArea.AxisY2.LineColor = chartArea.BorderColor;
        // Major grids are dashed opaque gray; minor grids are solid and faint, black at alpha 40.
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.Gray;
        chartArea.AxisX.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.Gray;
        chartArea.AxisY.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(40, 0, 0, 0);
        chartArea.AxisX.MinorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(40, 0, 0, 0);
        chartArea.AxisY.MinorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.FromArgb(50, 255, 255, 255);
        legend.BorderColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        series.ShadowOffset = 1;
        series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
        series.BackGradientEndColor = System.Drawing.Color.Khaki;
        // Series outside the three groups keep the vertical-center gradient; the four-name group
        // gets horizontal-center and the six-name group gets top-to-bottom without a shadow.
        series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.VerticalCenter;
        if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) == 0)
        {
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.HorizontalCenter;
        }
        else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
        {
          series.ShadowOffset = 0;
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
        }
        else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
        {
          series.BackGradientType = Dundas.Olap.WebUIControls.GradientType.None;
          // One series of the two-name group makes every area transparent.
          foreach (Dundas.Olap.WebUIControls.ChartArea chartArea2 in chart.ChartAreas)
          {
            chartArea2.BackColor = System.Drawing.Color.Transparent;
            chartArea2.BorderColor = System.Drawing.Color.Transparent;
          }
        }
      }
    }
    /// <summary>
    /// LightSteelBlue style: the Pastel palette on a light steel blue chart with lavender areas and
    /// legends, a 2-pixel shadow throughout, and dashed steel-blue major grids. Axis lines depend
    /// on whether the area is 3D. A series of the two-name group clears all areas and their
    /// shadows.
    /// </summary>
    private static void ApplyLightSteelBlue(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.Pastel;
      chart.BackColor = System.Drawing.Color.LightSteelBlue;
      chart.BorderLineColor = System.Drawing.Color.LightSlateGray;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.SteelBlue;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.LightBlue;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        chartArea.BackColor = System.Drawing.Color.Lavender;
        // 3D areas get a translucent dark gray solid border. Flat areas get Color.Empty with style
        // NotSet, so no border color or style is set for them.
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(120, 64, 64, 64) : System.Drawing.Color.Empty);
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.NotSet);
        chartArea.ShadowOffset = 2;
        // The AxisX line color is worked out once, from the 3D flag, and then copied to the other
        // three axes, so these copies must stay after this line.
        chartArea.AxisX.LineColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(120, 64, 64, 64) : System.Drawing.Color.Black);
        chartArea.AxisY.LineColor = chartArea.AxisX.LineColor;
        chartArea.AxisX2.LineColor = chartArea.AxisX.LineColor;
        chartArea.AxisY2.LineColor = chartArea.AxisX.LineColor;
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.LightSteelBlue;
        chartArea.AxisX.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.LightSteelBlue;
        chartArea.AxisY.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.Lavender;
        legend.BorderColor = System.Drawing.Color.Gray;
        legend.ShadowOffset = 2;
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        // Every series starts with a 2-pixel shadow; only the six-name group has it set back to 0.
        series.ShadowOffset = 2;
        series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
        if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
        {
          if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
          {
            series.ShadowOffset = 0;
          }
          else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
          {
            // Also zeroes every area's shadow, since this style gives areas a 2-pixel shadow that
            // would otherwise remain around the cleared area.
            foreach (Dundas.Olap.WebUIControls.ChartArea chartArea2 in chart.ChartAreas)
            {
              chartArea2.BackColor = System.Drawing.Color.Transparent;
              chartArea2.BorderColor = System.Drawing.Color.Transparent;
              chartArea2.ShadowOffset = 0;
            }
          }
        }
      }
    }
    /// <summary>
    /// GrayScale style: gray chart, silver areas and legends, and black or translucent axes. Each
    /// series is told apart by a hatch pattern drawn from a numbered cycle instead of by color.
    /// Flat line-like series get thicker borders, and a series of the two-name group clears only
    /// its own area.
    /// </summary>
    private static void ApplyGrayScale(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.GrayScale;
      chart.BackColor = System.Drawing.Color.Gainsboro;
      chart.BorderLineColor = System.Drawing.Color.DarkGray;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.Gray;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.Silver;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        chartArea.BackColor = System.Drawing.Color.Silver;
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(120, 64, 64, 64) : System.Drawing.Color.Empty);
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.NotSet);
        chartArea.ShadowOffset = 2;
        // As in ApplyLightSteelBlue, the AxisX line color depends on 3D and is copied to the other
        // three axes.
        chartArea.AxisX.LineColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(120, 64, 64, 64) : System.Drawing.Color.Black);
        chartArea.AxisY.LineColor = chartArea.AxisX.LineColor;
        chartArea.AxisX2.LineColor = chartArea.AxisX.LineColor;
        chartArea.AxisY2.LineColor = chartArea.AxisX.LineColor;
        // Only AxisX receives a dashed major grid here; AxisY grids stay as the serializer reset
        // left them.
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.Gray;
        chartArea.AxisX.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.Silver;
        legend.BorderColor = System.Drawing.Color.Gray;
        legend.ShadowOffset = 2;
      }
      // num is the next hatch index; it starts at 1 and is only advanced by series that name a
      // chart area.
      int num = 1;
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        // Series with an empty ChartArea name are skipped entirely, because the steps below look
        // up chart.ChartAreas by that name.
        if (!(series.ChartArea == ""))
        {
          series.ShadowOffset = 2;
          series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
          series.BorderWidth = 1;
          series.BackGradientEndColor = System.Drawing.Color.DimGray;
          // Wraps the hatch index back to 1 once it passes 20, so the casts below only ever use
          // values 1 to 20. With 22 qualifying series the hatches are 1 to 20, then 1 and 2 again.
          if (num > 20)
          {
            num = 1;
          }
          // Casts the counter to a ChartHatchStyle value and then increments it, so consecutive
          // series receive consecutive hatch values.
          series.BackHatchStyle = (Dundas.Olap.WebUIControls.ChartHatchStyle)(num++);
          // 3D areas drop the hatch again. The counter has still advanced, so later series in flat
          // areas do not reuse the skipped value.
          if (chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
          {
            series.BackHatchStyle = Dundas.Olap.WebUIControls.ChartHatchStyle.None;
          }
          // Four-name-group series keep their hatch, shadow and 1-pixel border with no further
          // changes.
          if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
          {
            // A three-name group gets a 2-pixel border, but only in flat areas; in 3D areas the
            // border stays at 1 pixel.
            if (string.Compare(series.ChartType, StringDecoder.a("ᒵᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓎᓙᒵᓒᓗᓎ")) == 0)
            {
              if (!chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
              {
                series.BorderWidth = 2;
              }
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
            {
              // The six-name group only loses its shadow.
              series.ShadowOffset = 0;
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
            {
              // The two-name group loses its hatch and makes only its own area transparent and
              // shadowless, unlike the styles that loop over every area.
              series.BackHatchStyle = Dundas.Olap.WebUIControls.ChartHatchStyle.None;
              chart.ChartAreas[series.ChartArea].BackColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].BorderColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].ShadowOffset = 0;
            }
          }
        }
      }
    }
    /// <summary>
    /// SemiTransparent style: an azure diagonal chart gradient, areas that are transparent when
    /// flat and translucent light blue in 3D, dim gray axes with dotted grids, and a fully
    /// transparent legend. Series get a translucent dark border, and the same group rules as
    /// ApplyGrayScale apply, without hatches.
    /// </summary>
    private static void ApplySemiTransparent(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.SemiTransparent;
      chart.BackColor = System.Drawing.Color.Azure;
      chart.BackGradientEndColor = System.Drawing.Color.FromArgb(170, 200, 230);
      chart.BackGradientType = Dundas.Olap.WebUIControls.GradientType.DiagonalLeft;
      chart.BorderLineColor = System.Drawing.Color.Black;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.LightSkyBlue;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.DodgerBlue;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        // A flat area is fully transparent, so the chart gradient shows behind the plot; 3D areas
        // keep a light blue at alpha 120.
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(120, System.Drawing.Color.LightBlue) : System.Drawing.Color.Transparent);
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.DimGray : System.Drawing.Color.DimGray);
        // Flat areas get border style NotSet, while their border color is still set to DimGray.
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.NotSet);
        chartArea.ShadowOffset = 0;
        chartArea.AxisX.LineColor = System.Drawing.Color.DimGray;
        chartArea.AxisY.LineColor = System.Drawing.Color.DimGray;
        chartArea.AxisX2.LineColor = System.Drawing.Color.DimGray;
        chartArea.AxisY2.LineColor = System.Drawing.Color.DimGray;
        chartArea.AxisX.MajorTickMark.LineColor = System.Drawing.Color.DimGray;
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(160, 0, 0, 0);
        // The AxisX grids are dotted: alpha 160 for major and 80 for minor lines. AxisY's major
        // grid is dotted opaque DimGray.
        chartArea.AxisX.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dot;
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(80, 0, 0, 0);
        chartArea.AxisX.MinorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dot;
        chartArea.AxisY.MajorTickMark.LineColor = System.Drawing.Color.DimGray;
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.DimGray;
        chartArea.AxisY.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dot;
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.Transparent;
        legend.BorderColor = System.Drawing.Color.Transparent;
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        // Series without an area name are skipped, since the branches below look up the series'
        // area by that name.
        if (!(series.ChartArea == ""))
        {
          series.BorderColor = System.Drawing.Color.FromArgb(120, 50, 50, 50);
          series.BorderWidth = 1;
          if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
          {
            // The three-name group gets a 2-pixel border only when its area is flat.
            if (string.Compare(series.ChartType, StringDecoder.a("ᒵᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓎᓙᒵᓒᓗᓎ")) == 0)
            {
              if (!chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
              {
                series.BorderWidth = 2;
              }
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
            {
              series.ShadowOffset = 0;
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
            {
              // Only the series' own area is made transparent and shadowless.
              chart.ChartAreas[series.ChartArea].BackColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].BorderColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].ShadowOffset = 0;
            }
          }
        }
      }
    }
    /// <summary>
    /// ExcelLike style: the Excel palette, a white chart, silver areas with solid black borders,
    /// white legends and black series borders. Flat three-name-group series get 2-pixel borders,
    /// the six-name group loses its shadow, and a series of the two-name group clears its own area.
    /// </summary>
    private static void ApplyExcelLike(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.Excel;
      chart.BackColor = System.Drawing.Color.White;
      chart.BorderLineColor = System.Drawing.Color.Black;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.Gray;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.White;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        // Area settings do not depend on 3D here: every area is silver with a solid black border
        // and no shadow.
        chartArea.BackColor = System.Drawing.Color.Silver;
        chartArea.BorderColor = System.Drawing.Color.Black;
        chartArea.BorderStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
        chartArea.ShadowOffset = 0;
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.White;
        legend.BorderColor = System.Drawing.Color.Black;
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        // Series without an area name are skipped.
        if (!(series.ChartArea == ""))
        {
          series.BorderColor = System.Drawing.Color.Black;
          series.BorderWidth = 1;
          if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
          {
            // The three-name group is thickened to 2 pixels in flat areas; in 3D areas it keeps
            // the 1-pixel width set just above.
            if (string.Compare(series.ChartType, StringDecoder.a("ᒵᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓎᓙᒵᓒᓗᓎ")) == 0)
            {
              if (!chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
              {
                series.BorderWidth = 2;
              }
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
            {
              series.ShadowOffset = 0;
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
            {
              // Clears only the area named by this series.
              chart.ChartAreas[series.ChartArea].BackColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].BorderColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].ShadowOffset = 0;
            }
          }
        }
      }
    }
    /// <summary>
    /// LightBeige style: the Light palette on a beige-to-pale-goldenrod chart gradient with a khaki
    /// frame. Areas are transparent when flat and translucent beige in 3D, legends are fully
    /// transparent, and series get a dark border and a 2-pixel shadow. The group rules match
    /// ApplyExcelLike.
    /// </summary>
    private static void ApplyLightBeige(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.Light;
      chart.BackColor = System.Drawing.Color.Beige;
      chart.BorderLineColor = System.Drawing.Color.DarkKhaki;
      chart.BackGradientEndColor = System.Drawing.Color.PaleGoldenrod;
      chart.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.Khaki;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.DarkGoldenrod;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        // FromArgb(120, Color.Beige) keeps the Beige RGB values and sets alpha to 120.
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(120, System.Drawing.Color.Beige) : System.Drawing.Color.Transparent);
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.DarkKhaki : System.Drawing.Color.DarkKhaki);
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.NotSet);
        // Axis lines and major grids are black at alpha 50; minor grids are at alpha 25.
        chartArea.AxisY.LineColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(25, 0, 0, 0);
        chartArea.AxisX.LineColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(25, 0, 0, 0);
        chartArea.ShadowOffset = 0;
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.Transparent;
        legend.BorderColor = System.Drawing.Color.Transparent;
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        // Series without an area name are skipped.
        if (!(series.ChartArea == ""))
        {
          series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
          series.BorderWidth = 1;
          // Each qualifying series starts with a 2-pixel shadow; the six-name group below sets it
          // back to 0.
          series.ShadowOffset = 2;
          if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
          {
            if (string.Compare(series.ChartType, StringDecoder.a("ᒵᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓎᓙᒵᓒᓗᓎ")) == 0)
            {
              if (!chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
              {
                series.BorderWidth = 2;
              }
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
            {
              series.ShadowOffset = 0;
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
            {
              // Clears only this series' own area, including its shadow.
              chart.ChartAreas[series.ChartArea].BackColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].BorderColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].ShadowOffset = 0;
            }
          }
        }
      }
    }
    /// <summary>
    /// Berry style: a navy-to-cornflower diagonal chart gradient, translucent violet areas and
    /// legends, and white ticks, labels and translucent grids on every axis. Anti-aliasing depends
    /// on whether any area is 3D. The series rules match ApplyExcelLike.
    /// </summary>
    private static void ApplyBerry(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.Berry;
      chart.BackColor = System.Drawing.Color.Navy;
      chart.BorderLineColor = System.Drawing.Color.RoyalBlue;
      chart.BorderLineWidth = 1;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BackGradientEndColor = System.Drawing.Color.CornflowerBlue;
      chart.BackGradientType = Dundas.Olap.WebUIControls.GradientType.DiagonalRight;
      // Anti-aliasing starts at Graphics. The area loop below raises it to All as soon as any one
      // area is 3D, and no later step lowers it again.
      chart.AntiAliasing = Dundas.Olap.WebUIControls.AntiAliasing.Graphics;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.CornflowerBlue;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.DarkBlue;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        if (chartArea.Area3DStyle.Enable3D)
        {
          // Applied per area, so one 3D area among several flat ones is enough to give the whole
          // chart full anti-aliasing.
          chart.AntiAliasing = Dundas.Olap.WebUIControls.AntiAliasing.All;
        }
        // Alpha 160 violet lets the navy gradient show through the plot area.
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(160, 100, 100, 220) : System.Drawing.Color.FromArgb(160, 100, 100, 220));
        chartArea.BorderColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.NotSet);
        // Loops over every axis of the area, so primary and secondary axes get the same white
        // styling.
        foreach (Dundas.Olap.WebUIControls.Axis axis in chartArea.Axes)
        {
          axis.MajorTickMark.LineColor = System.Drawing.Color.White;
          axis.MajorGrid.LineColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);
          axis.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
          axis.MinorGrid.LineColor = System.Drawing.Color.FromArgb(50, 255, 255, 255);
          axis.LabelStyle.FontColor = System.Drawing.Color.White;
          axis.LineColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);
        }
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BackColor = System.Drawing.Color.FromArgb(160, 100, 100, 220);
        // Legends get a dark translucent shadow color, black at 50 gray at alpha 128, and white
        // text to match the axes.
        legend.ShadowColor = System.Drawing.Color.FromArgb(128, 50, 50, 50);
        legend.BorderColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);
        legend.FontColor = System.Drawing.Color.White;
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        // Series without an area name are skipped.
        if (!(series.ChartArea == ""))
        {
          series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
          series.BorderWidth = 1;
          // After the shared 1-pixel dark border, the three-name group is thickened in flat areas,
          // the six-name group loses its shadow, and the two-name group clears its own area.
          if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
          {
            if (string.Compare(series.ChartType, StringDecoder.a("ᒵᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓎᓙᒵᓒᓗᓎ")) == 0)
            {
              if (!chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
              {
                series.BorderWidth = 2;
              }
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
            {
              series.ShadowOffset = 0;
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
            {
              chart.ChartAreas[series.ChartArea].BackColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].BorderColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].ShadowOffset = 0;
            }
          }
        }
      }
    }
    /// <summary>
    /// Chocolate style: a burly-wood chart with a shingle hatch and a 2-pixel sienna border,
    /// translucent white areas, and dashed sienna lines and major grids on all four axes. Series
    /// keep their existing border color here; only the group rules change width, shadow or the
    /// owning area.
    /// </summary>
    private static void ApplyChocolate(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.Chocolate;
      chart.BackColor = System.Drawing.Color.BurlyWood;
      chart.BorderLineColor = System.Drawing.Color.Sienna;
      chart.BorderLineWidth = 2;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BackGradientEndColor = System.Drawing.Color.FromArgb(230, 205, 180);
      // The hatch is drawn over the chart background together with the gradient end color set just
      // above.
      chart.BackHatchStyle = Dundas.Olap.WebUIControls.ChartHatchStyle.Shingle;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.Chocolate;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.Sienna;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(120, 255, 255, 255) : System.Drawing.Color.FromArgb(120, 255, 255, 255));
        // Both branches give Sienna; only the border style depends on 3D, solid for 3D and NotSet
        // for flat areas.
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.Sienna : System.Drawing.Color.Sienna);
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.NotSet);
        chartArea.ShadowOffset = 0;
        chartArea.AxisX.LineColor = System.Drawing.Color.Sienna;
        chartArea.AxisX.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.Sienna;
        chartArea.AxisX.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        // Minor grids use dark red at alpha 50, so they stay fainter than the dashed sienna major
        // grids.
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(50, 100, 0, 0);
        chartArea.AxisY.LineColor = System.Drawing.Color.Sienna;
        chartArea.AxisY.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.Sienna;
        chartArea.AxisY.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(50, 100, 0, 0);
        chartArea.AxisX2.LineColor = System.Drawing.Color.Sienna;
        chartArea.AxisX2.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisX2.MajorGrid.LineColor = System.Drawing.Color.Sienna;
        chartArea.AxisX2.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisX2.MinorGrid.LineColor = System.Drawing.Color.FromArgb(50, 100, 0, 0);
        chartArea.AxisY2.LineColor = System.Drawing.Color.Sienna;
        chartArea.AxisY2.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisY2.MajorGrid.LineColor = System.Drawing.Color.Sienna;
        chartArea.AxisY2.MajorGrid.LineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Dash;
        chartArea.AxisY2.MinorGrid.LineColor = System.Drawing.Color.FromArgb(50, 100, 0, 0);
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BorderColor = System.Drawing.Color.Sienna;
        legend.BackColor = System.Drawing.Color.FromArgb(120, 255, 255, 255);
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        // Series without an area name are skipped.
        if (!(series.ChartArea == ""))
        {
          // No series border color or width is set first. Unlike ApplyExcelLike, a
          // three-name-group series in a 3D area therefore keeps whatever width it already had.
          if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
          {
            if (string.Compare(series.ChartType, StringDecoder.a("ᒵᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓎᓙᒵᓒᓗᓎ")) == 0)
            {
              if (!chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
              {
                series.BorderWidth = 2;
              }
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
            {
              series.ShadowOffset = 0;
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
            {
              // Clears only the area named by this series.
              chart.ChartAreas[series.ChartArea].BackColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].BorderColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].ShadowOffset = 0;
            }
          }
        }
      }
    }
    /// <summary>
    /// Fire style: a sandy-brown-to-moccasin chart gradient, translucent white areas with a white
    /// gradient end and a faint solid border, and transparent legends. The series rules match
    /// ApplyChocolate and leave series colors to the Fire palette.
    /// </summary>
    private static void ApplyFire(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.Fire;
      chart.BackColor = System.Drawing.Color.SandyBrown;
      chart.BorderLineColor = System.Drawing.Color.Black;
      chart.BorderLineWidth = 1;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BackGradientEndColor = System.Drawing.Color.Moccasin;
      chart.BackGradientType = Dundas.Olap.WebUIControls.GradientType.TopBottom;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.SandyBrown;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.Chocolate;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        chartArea.BackColor = System.Drawing.Color.FromArgb(50, 255, 255, 255);
        // The border color and style chosen here from the 3D flag are replaced a few lines below.
        // Every area ends with black at alpha 50 and a solid border.
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(120, 64, 64, 64) : System.Drawing.Color.Peru);
        chartArea.BorderStyle = (chartArea.Area3DStyle.Enable3D ? Dundas.Olap.WebUIControls.ChartDashStyle.Solid : Dundas.Olap.WebUIControls.ChartDashStyle.NotSet);
        chartArea.BackGradientEndColor = System.Drawing.Color.White;
        chartArea.BorderColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
        chartArea.BorderStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
        chartArea.ShadowOffset = 0;
        // Grids are black at alpha 50 for major and 25 for minor lines.
        chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(25, 0, 0, 0);
        chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(50, 0, 0, 0);
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(25, 0, 0, 0);
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        // Both legend colors are transparent, so legends show the chart gradient behind them.
        legend.BorderColor = System.Drawing.Color.Transparent;
        legend.BackColor = System.Drawing.Color.Transparent;
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        // Series without an area name are skipped.
        if (!(series.ChartArea == ""))
        {
          if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
          {
            if (string.Compare(series.ChartType, StringDecoder.a("ᒵᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓎᓙᒵᓒᓗᓎ")) == 0)
            {
              if (!chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
              {
                series.BorderWidth = 2;
              }
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
            {
              series.ShadowOffset = 0;
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
            {
              // Only the series' own area is cleared.
              chart.ChartAreas[series.ChartArea].BackColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].BorderColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].ShadowOffset = 0;
            }
          }
        }
      }
    }
    /// <summary>
    /// GreenBlue style: the SeaGreen palette on a pale-turquoise-to-light-cyan diagonal chart
    /// gradient, translucent blue areas and legends with diagonal gradients, and a peru area
    /// border. The series rules match ApplyChocolate.
    /// </summary>
    private static void ApplyGreenBlue(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.SeaGreen;
      chart.BackColor = System.Drawing.Color.PaleTurquoise;
      chart.BorderLineColor = System.Drawing.Color.FromArgb(150, 0, 0, 0);
      chart.BorderLineWidth = 1;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BackGradientEndColor = System.Drawing.Color.LightCyan;
      chart.BackGradientType = Dundas.Olap.WebUIControls.GradientType.DiagonalRight;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.MediumTurquoise;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.Teal;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        // Alpha 150 blue is used both as the area back color and as its gradient end, so the
        // diagonal gradient has the same color at both ends.
        chartArea.BackColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(150, 210, 230, 255) : System.Drawing.Color.FromArgb(150, 210, 230, 255));
        chartArea.BackGradientType = Dundas.Olap.WebUIControls.GradientType.DiagonalRight;
        chartArea.BackGradientEndColor = System.Drawing.Color.FromArgb(150, 210, 230, 255);
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.Peru : System.Drawing.Color.Peru);
        // Only the minor grids get a color here, black at alpha 75; major grids keep what the
        // serializer reset left.
        chartArea.AxisY.MinorGrid.LineColor = System.Drawing.Color.FromArgb(75, 0, 0, 0);
        chartArea.AxisX.MinorGrid.LineColor = System.Drawing.Color.FromArgb(75, 0, 0, 0);
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BorderColor = System.Drawing.Color.Black;
        legend.BackColor = System.Drawing.Color.FromArgb(150, 210, 230, 255);
        // The legend fades from translucent blue to translucent white along a diagonal.
        legend.BackGradientEndColor = System.Drawing.Color.FromArgb(150, 255, 255, 255);
        legend.BackGradientType = Dundas.Olap.WebUIControls.GradientType.DiagonalRight;
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        // Series without an area name are skipped.
        if (!(series.ChartArea == ""))
        {
          if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
          {
            if (string.Compare(series.ChartType, StringDecoder.a("ᒵᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓎᓙᒵᓒᓗᓎ")) == 0)
            {
              if (!chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
              {
                series.BorderWidth = 2;
              }
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
            {
              series.ShadowOffset = 0;
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0)
            {
              // Clears only the area named by this series.
              chart.ChartAreas[series.ChartArea].BackColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].BorderColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].ShadowOffset = 0;
            }
          }
        }
      }
    }
    /// <summary>
    /// Dundas style: the Dundas palette on a white-smoke diagonal chart gradient with an embossed
    /// skin and a dark blue border. Areas and legends are white with dark blue borders and a
    /// 2-pixel shadow, and all axis grids are silver. Series get a solid dark blue border and a
    /// 2-pixel shadow, and a wider set of chart types clears its own area.
    /// </summary>
    private static void ApplyDundas(Dundas.Olap.WebUIControls.Chart chart)
    {
      chart.Palette = Dundas.Olap.WebUIControls.ChartColorPalette.Dundas;
      chart.BackColor = System.Drawing.Color.WhiteSmoke;
      chart.BackGradientEndColor = System.Drawing.Color.White;
      chart.BackGradientType = Dundas.Olap.WebUIControls.GradientType.DiagonalLeft;
      chart.BorderLineColor = System.Drawing.Color.FromArgb(26, 59, 105);
      chart.BorderLineWidth = 1;
      chart.BorderLineStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
      chart.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Emboss;
      chart.BorderSkin.FrameBackColor = System.Drawing.Color.CornflowerBlue;
      chart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.CornflowerBlue;
      chart.UI.Toolbar.BorderSkin.SkinStyle = Dundas.Olap.WebUIControls.BorderSkinStyle.Emboss;
      chart.UI.Toolbar.BorderColor = System.Drawing.Color.FromArgb(26, 59, 105);
      chart.UI.Toolbar.BorderSkin.PageColor = System.Drawing.Color.Transparent;
      foreach (Dundas.Olap.WebUIControls.ChartArea chartArea in chart.ChartAreas)
      {
        chartArea.BackColor = System.Drawing.Color.White;
        // Both branches give the same dark blue, so the border does not depend on 3D here.
        chartArea.BorderColor = (chartArea.Area3DStyle.Enable3D ? System.Drawing.Color.FromArgb(26, 59, 105) : System.Drawing.Color.FromArgb(26, 59, 105));
        chartArea.BorderStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
        chartArea.ShadowOffset = 2;
        // Every axis of the area, primary and secondary, gets silver major and minor grids.
        foreach (Dundas.Olap.WebUIControls.Axis axis in chartArea.Axes)
        {
          axis.MajorGrid.LineColor = System.Drawing.Color.Silver;
          axis.MinorGrid.LineColor = System.Drawing.Color.Silver;
        }
      }
      foreach (Dundas.Olap.WebUIControls.Legend legend in chart.Legends)
      {
        legend.BorderColor = System.Drawing.Color.FromArgb(26, 59, 105);
        legend.BackColor = System.Drawing.Color.White;
        legend.ShadowOffset = 2;
      }
      for (int i = 0; i < chart.Series.Count; i++)
      {
        Dundas.Olap.WebUIControls.Series series = chart.Series[i];
        // Series without an area name are skipped.
        if (!(series.ChartArea == ""))
        {
          // These four settings apply to every qualifying series before the group checks; the
          // checks can only widen the border or remove the shadow.
          series.ShadowOffset = 2;
          series.BorderColor = System.Drawing.Color.FromArgb(26, 59, 105);
          series.BorderWidth = 1;
          series.BorderStyle = Dundas.Olap.WebUIControls.ChartDashStyle.Solid;
          if (string.Compare(series.ChartType, StringDecoder.a("ᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒫᓊᓛ")) != 0 && string.Compare(series.ChartType, StringDecoder.a("ᒰᓊᓗᓝᓝ")) != 0)
          {
            // The three-name group gets a 2-pixel border in flat areas; in 3D areas it keeps 1
            // pixel.
            if (string.Compare(series.ChartType, StringDecoder.a("ᒵᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓎᓙᒵᓒᓗᓎ")) == 0)
            {
              if (!chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
              {
                series.BorderWidth = 2;
              }
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒚᒙᒙᒎᒼᓝᓊᓌᓔᓎᓍᒪᓛᓎᓊ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓗᓐᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒼᓙᓕᓒᓗᓎᒻᓊᓗᓐᓎ")) == 0)
            {
              series.ShadowOffset = 0;
            }
            else if (string.Compare(series.ChartType, StringDecoder.a("ᒹᓒᓎ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒭᓘᓞᓐᓑᓗᓞᓝ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒹᓘᓕᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒻᓊᓍᓊᓛ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒯᓞᓗᓗᓎᓕ")) == 0 || string.Compare(series.ChartType, StringDecoder.a("ᒹᓢᓛᓊᓖᓒᓍ")) == 0)
            {
              // Clears only the area named by this series, including its 2-pixel shadow.
              chart.ChartAreas[series.ChartArea].BackColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].BorderColor = System.Drawing.Color.Transparent;
              chart.ChartAreas[series.ChartArea].ShadowOffset = 0;
            }
          }
        }
      }
    }
  }
}
