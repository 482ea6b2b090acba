/*
 * Connects OLAP chart and grid controls to their OlapManager. It covers KPI image registration and
 * lookup, DimensionDescriptor XML round-trips and axis placement, hash-based lookup of measures,
 * KPIs and members, control lookup at design time and run time, and page resource registration.
 * For KPI images, AddKpiImages first registers value ranges with images on a manager, and
 * ResolveKpiImage later reads a cell's tuple and value to ask that manager for an image.
 * SetAxisDescriptor resolves a unique name against the cube data schema and, for slicer placement,
 * uses BuildDimensionDescriptor to select a default member. The only shared state is the static
 * map axl, filled by the static constructor and read by GetResourceName.
 */
namespace ChartCommands
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;
  using Dundas.Olap.WebUIControls;
  using Dundas.Olap.Manager;
  using Dundas.Olap.Data;
  using System.Web;
  using System.Web.UI;
  using System.ComponentModel;
  using System.ComponentModel.Design;
  using System.Xml;
  using Tuple = Dundas.Olap.Data.Tuple;

  /// <summary>
  /// Utility functions
  /// </summary>
  internal static class OlapHelpers
  {
    /// <summary>
    /// Chart-side entry point: hands the chart's manager to ResolveKpiImage, so charts and grids
    /// share one lookup.
    /// </summary>
    internal static string GetChartKpiImage(this OlapChartCore id, Tuple @if, int @in, object @is, out string on)
    {
      return ResolveKpiImage(id.OlapManager, @if, @in, @is, out on);
    }

    /// <summary>
    /// Grid-builder counterpart of GetChartKpiImage, taking the manager from GetOlapManager
    /// instead.
    /// </summary>
    internal static string GetKpiImageFromSource(this OlapGridBuilder id, Tuple @if, int @in, object @is, out string on)
    {
      return ResolveKpiImage(id.GetOlapManager(), @if, @in, @is, out on);
    }

    internal static string ResolveKpiImage(OlapManager id, Tuple @if, int @in, object @is, out string on)
    {
      // @in is cast straight to DataAxisType, so callers pass the enum's integer value.
      AxisDescriptor @or = id.GetAxisDescriptor((DataAxisType)@in);
      // pd stays -1 unless the KPI dimension is found. The index assumes tuple members follow axis
      // dimension order: for dimensions [Time, KPIs, Geo], pd is 1 and @if.Members[1] is read.
      int pd = -1;
      int @add = 0;
      // An out parameter must be set before any return, so on starts empty and stays empty on
      // every early exit.
      on = string.Empty;
      foreach (DimensionDescriptor @and in (CollectionBase)@or.Dimensions)
        {
          if (@and.DimensionName == OlapManager.KpisName)
            {
              pd = @add;
              break;
            }
            
          @add++;
        }
        
      if (pd > -1)
        {
          Member arg = @if.Members[pd];
          string aup = string.Empty;
          KpiExpression cmd = id.GetDataSchema().KPIs.FindExpressionByMeasureName(arg.UniqueName);
          if (cmd != null)
            {
              // Lowercasing lets "Trend" and "TREND" match. Any other name, such as "Value",
              // leaves on and aup empty but still reaches GetKpiImage.
              switch (((MeasureItemBase)cmd).Name.ToLower())
                {
                  case "trend":
                    on = "trend";
                    aup = cmd.Parent.TrendGraphic;
                    break;
                    
                  case "status":
                    on = "status";
                    aup = cmd.Parent.StatusGraphic;
                    break;
                    
                  default:
                    break;
                }
            }
          else
            {
              return string.Empty;
            }
            
          // Strings go through decimal.TryParse with the current culture, and failure returns
          // empty. Other values use Convert.ToDecimal, where null becomes 0. Only
          // InvalidCastException is caught, so other conversion exceptions reach the caller.
          decimal dir = decimal.MinValue;
          if (@is is string)
            {
              if (!decimal.TryParse(@is as string, out dir))
                {
                  return string.Empty;
                }
            }
          else
            {
              try
                {
                  dir = Convert.ToDecimal(@is);
                }
              catch (InvalidCastException)
                {
                  return string.Empty;
                }
            }
            
          // The kind ("trend" or "status"), the graphic name taken from the KPI and the numeric
          // value together select the image registered by AddKpiImages.
          return id.GetKpiImage(on, aup, dir);
        }
        
      return string.Empty;
    }
    
    /// <summary>
    /// Wrapper so a chart can register the shared KPI image table on its own manager.
    /// </summary>
    internal static void AddChartKpiImages(this OlapChart id)
    {
      AddKpiImages(id.OlapManager);
    }
    
    /// <summary>
    /// Grid counterpart of AddChartKpiImages.
    /// </summary>
    internal static void AddGridKpiImages(this OlapGrid id)
    {
      AddKpiImages(id.OlapManager);
    }
    
    /// <summary>
    /// Registers a fixed table of KPI images on the manager. Each graphic name gets three rows,
    /// pointing at an up, a flat and a down image. A null manager is ignored.
    /// </summary>
    internal static void AddKpiImages(OlapManager id)
    {
      if (id == null)
        {
          return;
        }
        
      // The decimal constructor takes (low, mid, high, isNegative, scale). So (5,0,0,false,1) is
      // 0.5, (4999,0,0,true,4) is -0.4999 and (5,0,0,true,1) is -0.5. Each graphic's rows
      // therefore pass 0.5 and 1, -0.4999 and 0.4999, and -0.5 and -1.
      id.AddKpiImage("status", "CrosshatchHalfLine", new decimal(5, 0, 0, false, (byte)1), new decimal(1), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/up/dk_up_crosshatch_halfline.png", null));
      id.AddKpiImage("status", "CrosshatchHalfLine", new decimal(4999, 0, 0, true, (byte)4), new decimal(4999, 0, 0, false, (byte)4), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/flat/dk_flat_crosshatch_halfline.png", null));
      id.AddKpiImage("status", "CrosshatchHalfLine", new decimal(5, 0, 0, true, (byte)1), new decimal(-1), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/down/dk_down_crosshatch_halfline.png", null));
      id.AddKpiImage("status", "CrosshatchFullLine", new decimal(5, 0, 0, false, (byte)1), new decimal(1), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/up/dk_up_crosshatch_fullline.png", null));
      id.AddKpiImage("status", "CrosshatchFullLine", new decimal(4999, 0, 0, true, (byte)4), new decimal(4999, 0, 0, false, (byte)4), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/flat/dk_flat_crosshatch_fullline.png", null));
      id.AddKpiImage("status", "CrosshatchFullLine", new decimal(5, 0, 0, true, (byte)1), new decimal(-1), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/down/dk_down_crosshatch_fullline.png", null));
      id.AddKpiImage("status", "Progress", new decimal(5, 0, 0, false, (byte)1), new decimal(1), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/up/dk_up_progress.png", null));
      id.AddKpiImage("status", "Progress", new decimal(4999, 0, 0, true, (byte)4), new decimal(4999, 0, 0, false, (byte)4), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/flat/dk_flat_progress.png", null));
      id.AddKpiImage("status", "Progress", new decimal(5, 0, 0, true, (byte)1), new decimal(-1), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/down/dk_down_progress.png", null));
      // The trend "Progress" rows reuse the same image files under trends/status as the status
      // "Progress" rows.
      id.AddKpiImage("trend", "Progress", new decimal(5, 0, 0, false, (byte)1), new decimal(1), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/up/dk_up_progress.png", null));
      id.AddKpiImage("trend", "Progress", new decimal(4999, 0, 0, true, (byte)4), new decimal(4999, 0, 0, false, (byte)4), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/flat/dk_flat_progress.png", null));
      id.AddKpiImage("trend", "Progress", new decimal(5, 0, 0, true, (byte)1), new decimal(-1), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/down/dk_down_progress.png", null));
      id.AddKpiImage("trend", "ProgressEmptyCircle", new decimal(5, 0, 0, false, (byte)1), new decimal(1), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/up/dk_up_progressemptycircle.png", null));
      id.AddKpiImage("trend", "ProgressEmptyCircle", new decimal(4999, 0, 0, true, (byte)4), new decimal(4999, 0, 0, false, (byte)4), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/flat/dk_flat_progressemptycircle.png", null));
      id.AddKpiImage("trend", "ProgressEmptyCircle", new decimal(5, 0, 0, true, (byte)1), new decimal(-1), ChartHttpHandler.GetChartImageUrl("#TEMPLATEFOLDER#/trends/status/down/dk_down_progressemptycircle.png", null));
    }
    
    /// <summary>
    /// Splits id into its parts, keeping the separator on each side of the inner parts.
    /// </summary>
    /// <param name="id">Value to split.</param>
    internal static string[] SplitLevelPath(string id)
    {
      // Split tries ", " before "," at each position, so a space after a comma is consumed. Empty
      // pieces are dropped, so "A,,B" yields two parts. A null id throws.
      string[] @if = id.Split(new string[] { ", ", "," }, StringSplitOptions.RemoveEmptyEntries);
      
      // A single part is returned unchanged and an empty input gives an empty array. Worked
      // example: "A, B, C" becomes ["A,", ",B,", ",C"].
      if (@if.Length > 1)
        {
          @if[0] = @if[0] + ",";
          
          for (int @in = 1; @in < @if.Length - 1; @in++)
            {
              @if[@in] = "," + @if[@in] + ",";
            }
            
          @if[@if.Length - 1] = "," + @if[@if.Length - 1];
        }
        
      return @if;
    }

    /// <summary>
    /// Serializes the descriptor through a throwaway XmlDocument and returns only its node's
    /// OuterXml. A null descriptor gives an empty string.
    /// </summary>
    internal static string DimensionToXml(DimensionDescriptor id)
    {
      if (id == null)
        {
          return string.Empty;
        }
        
      XmlDocument @if = new XmlDocument();
      XmlNode @in = id.SaveAsXmlNode(@if);
      string @is = @in.OuterXml;
      return @is;
    }

    /// <summary>
    /// Inverse of DimensionToXml. Null or empty text gives null, and malformed XML makes LoadXml
    /// throw an XmlException.
    /// </summary>
    internal static DimensionDescriptor DimensionFromXml(string id)
    {
      if (id == null || id == string.Empty)
        {
          return null;
        }
        
      DimensionDescriptor @if = new DimensionDescriptor();
      XmlDocument @in = new XmlDocument();
      @in.LoadXml(id);
      @if.LoadFromXmlNode((XmlNode)@in.DocumentElement);
      return @if;
    }

    internal static object FindDesignTimeComponent(Control id, string @if)
    {
      if (id.Site != null && id.Site.DesignMode)
        {
          IDesignerHost @in = (IDesignerHost)id.Site.GetService(typeof(IDesignerHost));
          
          if (@in != null)
            {
              foreach (IComponent @is in @in.Container.Components)
                {
                  if (String.Equals(@is.Site.Name, @if, StringComparison.InvariantCultureIgnoreCase))
                    {
                      return @is;
                    }
                }
            }
        }
        
      return null;
    }

    /// <summary>
    /// This method retrieves an object by its ID when it's used by a client that inherits from the control, that uses its own
    /// mechanism for defining their own fields,
    /// i.e. OlapGrid's WebDataRegion field
    /// </summary>
    /// <param name="id"></param>
    /// <param name="if"></param>
    internal static object FindControlOrField(Control id, string @if)
    {
      // "NONE" is treated like an empty name, meaning no reference.
      if (string.IsNullOrEmpty(@if) || (@if == "NONE"))
        {
          return null;
        }
        
      // first check if we're in the DesignMode
      if (id.Site != null && id.Site.DesignMode)
        {
          // In design mode the designer's answer is final, with no fallback to FindControl or
          // fields.
          return FindDesignTimeComponent(id, @if);
        }
        
      object @in = (object)id.FindControl(@if);
      
      if (@in != null)
        {
          return @in;
        }
        
      // Fallback for controls that hold sub-objects in fields rather than in the control tree. It
      // looks for an instance field on the runtime type whose name matches @if, ignoring case.
      // Static fields, and private fields declared on base classes, are not found by GetField.
      if (@if != null && @if.Length > 0)
        {
          Type @is = id.GetType();
          FieldInfo or = (FieldInfo)@is.GetField(@if, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase);
          
          if (or != null)
            {
              return or.GetValue(id);
            }
        }
        
      return null;
    }

    internal static void RegisterClientScriptUrl(System.Web.UI.Page id, string @if, string @in)
    {
      if (!id.IsClientScriptBlockRegistered(@if))
        {
          string @is = string.Format(@"<script type=""text/javascript"" src=""{0}""></script>", id.ResolveUrl(@in));
          id.RegisterClientScriptBlock(@if, @is);
        }
    }

    /// <summary>
    /// Builds a token of the form "&amp;&lt;hash&gt;&amp;", where hash is the decimal
    /// String.GetHashCode of the measure's unique name.
    /// </summary>
    internal static string MeasureHashString(MeasureItemBase id)
    {
      return string.Format("&{0}&", id.UniqueName.GetHashCode());
    }

    internal static Measure FindMeasure(OlapManager id, string @if)
    {
      return (Measure)FindMeasureOrKpi(id, @if, false);
    }

    /// <summary>
    /// The token must start with "&amp;", otherwise null is returned. The first two characters are
    /// dropped and the rest is parsed as hex, and a bad hex string throws. For example,
    /// "&amp;&amp;1A2B" becomes "1A2B", which is 6699.
    /// </summary>
    internal static MeasureItemBase FindMeasureOrKpi(OlapManager id, string @if, bool @in)
    {
      if (!@if.StartsWith("&"))
        {
          return null;
        }
        
      @if = @if.Substring(2);
      int @is = int.Parse(@if, System.Globalization.NumberStyles.AllowHexSpecifier);
      CubeDataSchema schema = id.GetDataSchema();
      
      if (!@in)
        {
          // The first measure whose unique-name hash equals @is wins. Names that collide on hash
          // resolve to the earlier measure.
          foreach (Measure @or in (CollectionBase)schema.Measures)
            {
              if (@or.UniqueName.GetHashCode() == @is)
                {
                  return @or;
                }
            }
        }
      else
        {
          // Pairs each KPI with each of its methods. DefaultIfEmpty yields one null method for a
          // KPI with no methods, so that KPI can still match on its own hash. Pairs come in
          // collection order.
          var query = from kpi in schema.KPIs
            from m in kpi.Methods.DefaultIfEmpty()
            where (m != null && m.UniqueName.GetHashCode() == @is) || kpi.UniqueName.GetHashCode() == @is
            select new { kpi = kpi, method = m };
            
          var addressLocatorItems = query.FirstOrDefault();
          
          if (addressLocatorItems == null)
            {
              return null;
            }
            
          // The KPI hash is checked first, so when a KPI and one of its methods both match, the
          // KPI itself is returned.
          if (addressLocatorItems.kpi.UniqueName.GetHashCode() == @is)
            {
              return addressLocatorItems.kpi;
            }
          else
            {
              return addressLocatorItems.method;
            }
        }
        
      // Reached only from the measure branch when no measure matches.
      return null;
    }

    /// <summary>
    /// Builds "&amp;&lt;levelHash&gt;&amp;&amp;&lt;memberHash&gt;&amp;" from the decimal hashes of
    /// the level unique name and the member unique name.
    /// </summary>
    internal static string MemberHashString(Member id)
    {
      return string.Format("&{0}&&{1}&", id.LevelUniqueName.GetHashCode(), id.UniqueName.GetHashCode());
    }

    /// <summary>
    /// Expects exactly two dot-separated hex parts, as in "1F.A0", which gives level hash 31 and
    /// member hash 160. Any other part count, or any parse or overflow error, returns null instead
    /// of throwing.
    /// </summary>
    internal static Member FindMemberByHashPath(OlapManager id, string @if)
    {
      string[] addressDetails = @if.Split(new char[] { '.' });
      
      if (addressDetails.Length == 2)
        {
          int @in = 0;
          int @is = 0;
          bool parsed = false;
          
          try
            {
              @in = int.Parse(addressDetails[0], System.Globalization.NumberStyles.AllowHexSpecifier);
              @is = int.Parse(addressDetails[1], System.Globalization.NumberStyles.AllowHexSpecifier);
              parsed = true;
            }
          catch
            {
              //Ignore errors
            }
            
          if (parsed)
            {
              return FindMemberByHash(id, @in, @is);
            }
        }
        
      return null;
    }

    internal static Member FindMemberByHash(OlapManager id, int @if, int @in)
    {
      Level level = null;
      CubeDataSchema schema = id.GetDataSchema();
      
      foreach (Dimension dimension in (CollectionBase)schema.Dimensions)
        {
          foreach (Hierarchy hierarchy in (CollectionBase)dimension.Hierarchies)
            {
              foreach (Level candidate in (CollectionBase)hierarchy.Levels)
                {
                  if (@if == candidate.UniqueName.GetHashCode() || @if == candidate.Name.GetHashCode())
                    {
                      // level keeps the last matching level even when it holds no such member; the
                      // KPI fallback below needs it.
                      level = candidate;
                      Member member = level.Members.FindByHashCode(@in);
                      if (member != null)
                        {
                          return member;
                        }
                    }
                }
            }
        }
        
      // Fallback, used only when some level matched. A KPI expression with hash @in becomes a new
      // Member carrying the expression's measure name and name, parented to that level but not
      // added to its Members.
      if (level != null && schema.KPIs != null)
        {
          KpiExpression expression = schema.KPIs.FindExpressionByHash(@in);
          
          if (expression != null)
            {
              Member dimensionMember = new Member();
              dimensionMember.UniqueName = expression.MeasureName;
              dimensionMember.Name = expression.Name;
              dimensionMember.ParentLevel = level;
              return dimensionMember;
            }
        }
        
      return null;
    }

    internal static void SetAxisDescriptor(string id, DataAxisType @if, OlapManager @in, int @is)
    {
      // The finally block runs EndUpdate even when a lookup throws, so every BeginUpdate is
      // balanced.
      try
        {
          @in.BeginUpdate();
          CubeDataSchema schema = @in.GetDataSchema();
          DimensionDescriptor dimDesc = null;
          Level level = schema.FindLevelByUniqueName(id);
          
          if (level != null)
            {
              // On the slicer axis a default member is chosen by BuildDimensionDescriptor. Other
              // axes only name the dimension and a level.
              if (@if == DataAxisType.Slicer)
                {
                  if (level.ParentHierarchy != null && level.ParentHierarchy.ParentDimension != null)
                    {
                      dimDesc = BuildDimensionDescriptor(level.ParentHierarchy.ParentDimension, level.ParentHierarchy, @in);
                    }
                }
              else
                {
                  // The level's unique name is preferred, and an empty unique name falls back to
                  // Name. The same rule applies for default levels below.
                  dimDesc = new DimensionDescriptor(level.ParentHierarchy.ParentDimension.Name, level.UniqueName.Length > 0 ? level.UniqueName : level.Name);
                }
            }
          else
            {
              Hierarchy hierarchy = schema.FindHierarchyByUniqueName(id);
              
              if (hierarchy != null)
                {
                  if (hierarchy.ParentDimension != null)
                    {
                      if (@if == DataAxisType.Slicer)
                        {
                          dimDesc = BuildDimensionDescriptor(hierarchy.ParentDimension, hierarchy, @in);
                        }
                      else
                        {
                          string levelName = string.Empty;
                          Level defLevel = hierarchy.GetDefaultLevel();
                          
                          if (defLevel != null)
                            {
                              levelName = defLevel.UniqueName.Length > 0 ? defLevel.UniqueName : defLevel.Name;
                            }
                            
                          dimDesc = new DimensionDescriptor(hierarchy.ParentDimension.Name, levelName);
                        }
                    }
                }
              else
                {
                  Dimension dim = schema.Dimensions.FindByUniqueName(id);
                  
                  if (dim != null)
                    {
                      if (@if == DataAxisType.Slicer)
                        {
                          dimDesc = BuildDimensionDescriptor(dim, null, @in);
                        }
                      else
                        {
                          string levelName = string.Empty;
                          Level defLevel = dim.GetDefaultLevel();
                          
                          if (defLevel != null)
                            {
                              levelName = defLevel.UniqueName.Length > 0 ? defLevel.UniqueName : defLevel.Name;
                            }
                            
                          dimDesc = new DimensionDescriptor(dim.Name, levelName);
                        }
                    }
                  else
                    {
                      // A bare "KPIs" takes the first KPI, if any. A "[KPIs]." prefix is looked up
                      // by unique name.
                      if ((id == "KPIs") || id.StartsWith("[KPIs]."))
                        {
                          Kpi kpi = null;
                          
                          if (id == "KPIs")
                            {
                              if (schema.KPIs.Count > 0)
                                {
                                  kpi = schema.KPIs[0];
                                }
                            }
                          else
                            {
                              kpi = schema.KPIs.FindByUniqueName(id);
                            }
                            
                          // The KPI descriptor is created even when no KPI is found. If no
                          // expression matches either, an empty KPI descriptor is still added to
                          // the axis.
                          dimDesc = new DimensionDescriptor(OlapManager.KpisName);
                          
                          if (kpi == null)
                            {
                              KpiExpression expr = schema.KPIs.FindExpressionByName(id);
                              
                              if (expr != null)
                                {
                                  // expression - empty method descriptor
                                  DimensionMemberDescriptor dimDescMember = new DimensionMemberDescriptor(expr.Name, expr.ToString());
                                  // The expression's text becomes a property key with the value
                                  // true on the lone member.
                                  dimDescMember.Properties.Add(expr.Expression, true);
                                  dimDesc.Members.Add(dimDescMember);
                                }
                            }
                          else
                            {
                              // One descriptor member is added per KPI method, using its name and
                              // string form.
                              foreach (KpiExpression expr in kpi.Methods)
                                {
                                  dimDesc.Members.Add(expr.Name, expr.ToString());
                                }
                            }
                        }
                      else
                        {
                          Measure measure = null;
                          
                          // The bare measures dimension name selects the first measure. Otherwise
                          // the measure is found by unique name.
                          if (id == OlapManager.MeasuresName)
                            {
                              // Pick the first one
                              if (schema.Measures.Count > 0)
                                {
                                  measure = schema.Measures[0];
                                }
                            }
                          else
                            {
                              measure = schema.Measures.FindByUniqueName(id);
                            }

                          
                          if (measure != null)
                            {
                              dimDesc = new DimensionDescriptor(OlapManager.MeasuresName);
                              dimDesc.Members.Add(measure.Name, measure.UniqueName);
                            }
                          else
                            {
                              // Maybe it's a named set.
                              if (id.StartsWith("[NamedSet]."))
                                {
                                  // Substring(11) strips the 11-character prefix "[NamedSet].",
                                  // leaving the set name to look up.
                                  NamedSet set = schema.NamedSets.FindByName(id.Substring(11));
                                  
                                  if (set != null)
                                    {
                                      // A named set uses a descriptor with an empty dimension name
                                      // and carries the set through NamedSetName.
                                      dimDesc = new DimensionDescriptor(string.Empty);
                                      dimDesc.NamedSetName = set.Name;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
          if (dimDesc != null)
            {
              @in.AddAxisDimensionDescriptor(@if, dimDesc, @is);
            }
        }
      finally
        {
          @in.EndUpdate();
        }
    }

    internal static DimensionDescriptor BuildDimensionDescriptor(Dimension id, Hierarchy @if, OlapManager @in)
    {
      string defaultMemberUniqueName = string.Empty;
      Level level = null;
      Hierarchy defaultHierarchy = @if;
      
      if (defaultHierarchy == null)
        {
          defaultHierarchy = id.GetDefaultHierarchy();
        }
        
      if (defaultHierarchy != null)
        {
          level = defaultHierarchy.GetDefaultLevel();
          
          // An "All" level overrides the hierarchy's default level. If the chosen level is hidden,
          // the first visible level replaces it.
          foreach (Level l in (CollectionBase)defaultHierarchy.Levels)
            {
              if (l.LevelType == LevelType.All)
                {
                  level = l;
                  break;
                }
            }
            
          if (!level.Visible)
            {
              foreach (Level l in (CollectionBase)defaultHierarchy.Levels)
                {
                  if (l.Visible)
                    {
                      level = l;
                      break;
                    }
                }
            }
        }
        
      if (level != null)
        {
          defaultMemberUniqueName = level.UniqueName.Length > 0 ? level.UniqueName : level.Name;
        }
        
      {
        string memberName = string.Empty;
        
        {
          string memberUniqueName = string.Empty;
          
          // A member is chosen only when the hierarchy names a default member. Its display name is
          // looked up in the chosen level.
          if (defaultHierarchy != null && defaultHierarchy.DefaultMemberUniqueName.Length > 0)
            {
              memberUniqueName = defaultHierarchy.DefaultMemberUniqueName;
              
              if (level != null)
                {
                  @in.GetDataSchema();
                  
                  foreach (Member l in (CollectionBase)level.Members)
                    {
                      if (l.UniqueName == memberUniqueName)
                        {
                          memberName = l.Name;
                          break;
                        }
                    }
                    
                  // If the default member is not in that level, the first visible member replaces
                  // both its name and unique name.
                  if (memberName == string.Empty)
                    {
                      foreach (Member l in (CollectionBase)level.Members)
                        {
                          if (l.Visible)
                            {
                              memberName = l.Name;
                              memberUniqueName = l.UniqueName;
                              break;
                            }
                        }
                    }
                }
            }
            
          {
            DimensionDescriptor dimDescriptor = new DimensionDescriptor(id.Name, defaultMemberUniqueName);
            
            // With no member name found, the descriptor names only the dimension and level.
            if (memberName.Length > 0)
              {
                dimDescriptor.Members.Add(memberName, memberUniqueName);
              }
              
            return dimDescriptor;
          }
        }
      }
    }
    
    /// <summary>
    /// Order matters: stylesheet resources, then chart scripts and OLAP stylesheets, then PageHook,
    /// then registration of the chart handler.
    /// </summary>
    internal static void InitializePage(System.Web.UI.Page id)
    {
      RegisterPageResources(id);
      RegisterPageScripts(id);
      PageHook(id);
      Utils.RegisterChartHandler();
    }
    
    internal static void RegisterPageResources(System.Web.UI.Page id)
    {
      // The chart stylesheet URL is registered through the callback script block helper.
      ChartWebHelpers.RegisterCallbackScriptBlock(id, DundasGetResPage.ResolveImageUrl("mschart.css"));
    }

    internal static void RegisterPageScripts(System.Web.UI.Page id)
    {
      ChartWebHelpers.RegisterChartScripts();
      // Both OLAP stylesheet resources are resolved to URLs and registered on the page.
      ChartWebHelpers.RegisterPageScriptBlock(id, DundasGetResPage.ResolveImageUrl("DUNDAS_OLAP_GENERAL_STYLESHEET"));
      ChartWebHelpers.RegisterPageScriptBlock(id, DundasGetResPage.ResolveImageUrl("DUNDAS_OLAP_STYLESHEET"));
    }
    
    internal static void PageHook(System.Web.UI.Page id)
    {
    }

    /// <summary>
    /// Maps a KPI part name to its icon file. Lookup is case-sensitive, so "Status" gives "kpi.gif"
    /// while "status" and unknown names give an empty string.
    /// </summary>
    internal static string GetResourceName(string id)
    {
      if (axl.ContainsKey(id))
        {
          return axl[id];
        }
        
      return string.Empty;
    }

    /// <summary>
    /// Filled once by the static constructor and only read afterwards, by GetResourceName.
    /// </summary>
    static Dictionary<string, string> axl = new Dictionary<string, string>();
    
    /// <summary>
    /// Value and Goal share the measure icon, and Status and Trend share the KPI icon.
    /// </summary>
    static OlapHelpers()
    {
      axl.Add("Value", "measure.gif");
      axl.Add("Goal", "measure.gif");
      axl.Add("Status", "kpi.gif");
      axl.Add("Trend", "kpi.gif");
    }
  }
}
