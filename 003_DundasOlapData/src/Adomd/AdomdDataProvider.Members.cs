using System;
using System.Collections;
using System.ComponentModel;
using ADODB;
using ADOMD;

namespace Dundas.Olap.Data.Adomd
{
    /// <summary>
    /// ADOMD data provider: cells, paged and sorted members, counts and level look-ups.
    /// </summary>
    public partial class AdomdDataProvider
    {
        #region Private Member Fields

        /// <summary>
        /// Session key.
        /// </summary>
        private string _sessionKey = string.Empty;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the session key.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue("")]
        [Description("Gets or sets the session key.")]
        public string SessionKey
        {
            get { return this._sessionKey; }
            set { this._sessionKey = value; }
        }

        #endregion

        #region IDataProvider Members

        /// <summary>
        /// Gets a cell of an executed cell set.
        /// </summary>
        /// <param name="cellSet">Cell set returned by this provider.</param>
        /// <param name="indexes">Cell ordinal, or one position index per axis.</param>
        /// <returns>The cell.</returns>
        public virtual Cell GetCell(CellSet cellSet, params int[] indexes)
        {
            ADOMD.CellsetClass adomdCellSet = (ADOMD.CellsetClass)cellSet.Parent;
            ADOMD.Cell adomdCell = adomdCellSet[indexes];
            return new Cell(adomdCell.Value, adomdCell.FormattedValue);
        }

        /// <summary>
        /// Gets a page of the members of a level in the given order.
        /// </summary>
        /// <param name="level">Level.</param>
        /// <param name="start">Index of the first member.</param>
        /// <param name="count">Number of members, 0 or less for all.</param>
        /// <param name="memberSortOrder">Sort order.</param>
        /// <returns>Members.</returns>
        public virtual MemberCollection GetLevelMembers(Level level, long start, int count, MemberSortOrder memberSortOrder)
        {
            string query = this.mdxQueryBuilder.BuildLevelRankSet(level, start, Math.Max(count, 0), memberSortOrder, IsTimeLevel(level));
            if (query.Length == 0)
            {
                return this.GetLevelMembers(level);
            }

            MemberCollection members = new MemberCollection(level);
            foreach (ADOMD.Member member in this.ExecuteMembersQuery(query))
            {
                members.Add(ConvertToMember(member, level, null, false));
            }
            return members;
        }

        /// <summary>
        /// Gets a page of the child members of a member in the given order.
        /// </summary>
        /// <param name="member">Parent member.</param>
        /// <param name="start">Index of the first child.</param>
        /// <param name="count">Number of children, 0 or less for all.</param>
        /// <param name="sortOrder">Sort order.</param>
        /// <returns>Child members.</returns>
        public virtual MemberCollection GetChildMembers(Member member, long start, long count, MemberSortOrder sortOrder)
        {
            string query = this.mdxQueryBuilder.BuildMemberRankSet(member, start, (int)Math.Max(count, 0), sortOrder, IsTimeLevel(member.ParentLevel));
            if (query.Length == 0)
            {
                return this.GetChildMembers(member);
            }

            CubeDataSchema cubeDataSchema = member.ParentLevel.ParentHierarchy.ParentDimension.ParentCubeDataSchema;
            MemberCollection members = new MemberCollection(member);
            foreach (ADOMD.Member childMember in this.ExecuteMembersQuery(query))
            {
                members.Add(ConvertToMember(childMember, cubeDataSchema.FindLevelByUniqueName(childMember.LevelName), member, false));
            }
            return members;
        }

        /// <summary>
        /// Gets the number of child members of a member.
        /// </summary>
        /// <param name="member">Parent member.</param>
        /// <returns>Number of child members.</returns>
        public virtual int GetChildMembersCount(Member member)
        {
            ADOMD.Member adomdMember = GetAdomdMember(member);
            if (adomdMember == null)
            {
                return 0;
            }
            return adomdMember.Children.Count;
        }

        /// <summary>
        /// Gets a level by its unique name, also in the form [Dimension].[Level].
        /// </summary>
        /// <param name="dataSchema">Cube data schema.</param>
        /// <param name="uniqueName">Level unique name.</param>
        /// <returns>The level, or null.</returns>
        public virtual Level GetLevelByUniqueName(CubeDataSchema dataSchema, string uniqueName)
        {
            if (string.IsNullOrEmpty(uniqueName))
            {
                return null;
            }

            Level level = dataSchema.FindLevelByUniqueName(uniqueName);
            int split = uniqueName.LastIndexOf("].[");
            if (level == null && split > 0 && uniqueName.EndsWith("]"))
            {
                level = dataSchema.FindLevelByName(uniqueName.Substring(0, split + 1), uniqueName.Substring(split + 3, uniqueName.Length - split - 4));
            }
            return level;
        }

        #endregion

        #region Members query

        /// <summary>
        /// Checks if the members of a level are ordered by value rather than by caption.
        /// </summary>
        /// <param name="level">Level.</param>
        /// <returns>True for the levels of a time dimension.</returns>
        private static bool IsTimeLevel(Level level)
        {
            return level != null && level.ParentHierarchy != null && level.ParentHierarchy.ParentDimension != null
                && level.ParentHierarchy.ParentDimension.DimensionType == DimensionType.Time;
        }

        /// <summary>
        /// Executes a members query without touching the current cell set.
        /// </summary>
        /// <param name="query">MDX query with the members on the first axis.</param>
        /// <returns>The ADOMD members of the first axis.</returns>
        private ArrayList ExecuteMembersQuery(string query)
        {
            this.CheckConnection();

            ADOMD.CellsetClass localCellSet = new CellsetClass();
            localCellSet.Open(query, _connection);

            ArrayList members = new ArrayList();
            foreach (ADOMD.Position position in localCellSet.Axes[0].Positions)
            {
                members.Add(position.Members[0]);
            }
            localCellSet.Close();
            return members;
        }

        #endregion
    }
}
