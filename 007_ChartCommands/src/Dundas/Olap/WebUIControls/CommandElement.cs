/*
 * The base of the chart's commands and command UI items and of their collections. An element
 * knows the collection it is in; its parent is the collection's parent (the chart UI, a toolbar,
 * a context menu or a parent command), and the chart UI is found by walking up the parents.
 * Collections tell their elements when they are added or removed, pass the chart UI's messages
 * on to them and remember whether their content was changed.
 */
using System;
using System.Collections;
using ChartCommands;

namespace Dundas.Olap.WebUIControls
{
    public class CommandElement : ChartElement
    {
        private CommandElementCollection collection;
        private ChartElement parent;
        private ChartPicture chart;

        /// <summary>The collection that holds the element, if any.</summary>
        internal CommandElementCollection Collection
        {
            get { return this.collection; }
            set { this.collection = value; }
        }

        internal ChartElement Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        ChartElement ChartElement.Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        ChartPicture ChartElement.Chart
        {
            get
            {
                if (this.chart == null && this.parent != null)
                {
                    return this.parent.Chart;
                }

                return this.chart;
            }
            set { this.chart = value; }
        }

        /// <summary>The chart UI the element belongs to, found through its parents.</summary>
        public ChartUI ChartUI
        {
            get { return CommandElementCollection.FindChartUI(this.parent); }
        }

        public bool IsAttached()
        {
            return this.ChartUI != null;
        }

        /// <summary>Marks the element's collection as changed and has the chart UI refreshed.</summary>
        public void Invalidate()
        {
            if (this.collection != null)
            {
                this.collection.SetModified(true);
            }

            ChartUI ui = this.ChartUI;
            if (ui != null)
            {
                ui.Invalidate();
            }
        }

        /// <summary>Takes the settings of a command of the same type (a command defined again by the user).</summary>
        public void CopySettingsFrom(Command command)
        {
            Command self = this as Command;
            if (self != null && command != null && command != self)
            {
                self.CopyFrom(command);
            }
        }

        internal virtual void OnAdded()
        {
        }

        internal virtual void OnRemove()
        {
        }

        internal virtual bool CanRemove()
        {
            return true;
        }

        internal virtual void OnCommandMessage(CommandMessage msg, object source, object parameters)
        {
        }
    }

    public class CommandElementCollection : CollectionBase, ChartElement
    {
        private ChartElement parent;
        private ChartPicture chart;
        private bool modified;
        private bool suspended;
        private bool initialized = true;

        public CommandElementCollection()
        {
        }

        internal CommandElementCollection(ChartElement parent)
        {
            this.parent = parent;
        }

        internal static ChartUI FindChartUI(ChartElement element)
        {
            for (int depth = 0; element != null && depth < 64; depth++)
            {
                ChartUI ui = element as ChartUI;
                if (ui != null)
                {
                    return ui;
                }

                element = element.Parent;
            }

            return null;
        }

        ChartElement ChartElement.Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        ChartPicture ChartElement.Chart
        {
            get
            {
                if (this.chart == null && this.parent != null)
                {
                    return this.parent.Chart;
                }

                return this.chart;
            }
            set { this.chart = value; }
        }

        public ChartUI ChartUI
        {
            get { return FindChartUI(this.parent); }
        }

        /// <summary>While set, elements are appended where they come instead of at their stored index.</summary>
        public bool IsUpdateSuspended
        {
            get { return this.suspended; }
        }

        public void SuspendUpdateUI(bool suspend)
        {
            this.suspended = suspend;
        }

        /// <summary>Whether the collection belongs to a chart UI and has been initialized.</summary>
        internal bool isBound
        {
            get { return this.initialized && this.ChartUI != null; }
        }

        public bool IsInitialized
        {
            get { return this.initialized; }
        }

        public void SetInitialized(bool value)
        {
            this.initialized = value;
        }

        public bool IsModified()
        {
            return this.modified;
        }

        public void SetModified(bool value)
        {
            this.modified = value;
        }

        public void NotifyDirty(bool value)
        {
            this.SetModified(value);
        }

        /// <summary>Position of the element in the collection, -1 when it is not in it.</summary>
        public int IndexOf(CommandElement element)
        {
            return this.InnerList.IndexOf(element);
        }

        /// <summary>True when the collection holds nothing but separators (or nothing at all).</summary>
        public bool IsEmpty(bool countSeparators)
        {
            foreach (object item in this.InnerList)
            {
                CommandUIItem uiItem = item as CommandUIItem;
                if (countSeparators || uiItem == null || uiItem.CommandName != ChartCommandType.Separator.ToString())
                {
                    return false;
                }
            }

            return true;
        }

        internal virtual void EndEdit()
        {
        }

        /// <summary>Passes a chart UI message on to every element.</summary>
        internal virtual void OnCommandMessage(CommandMessage msg, object sender, object parameters)
        {
            foreach (object item in new ArrayList(this.InnerList))
            {
                CommandElement element = item as CommandElement;
                if (element != null)
                {
                    element.OnCommandMessage(msg, sender, parameters);
                }
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            this.Attach(value as CommandElement);
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            this.Detach(oldValue as CommandElement);
            this.Attach(newValue as CommandElement);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            this.Detach(value as CommandElement);
        }

        protected override void OnClear()
        {
            foreach (object item in this.InnerList)
            {
                this.Detach(item as CommandElement);
            }

            base.OnClear();
        }

        private void Attach(CommandElement element)
        {
            this.modified = true;
            if (element == null)
            {
                return;
            }

            element.Collection = this;
            element.Parent = this.parent;
            element.OnAdded();
        }

        private void Detach(CommandElement element)
        {
            this.modified = true;
            if (element == null)
            {
                return;
            }

            element.OnRemove();
            element.Collection = null;
            element.Parent = null;
        }
    }
}
