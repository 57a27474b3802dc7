// Stand-in for the site-management console's extension types (namespaces
// Microsoft.ConfigurationManagement.AdminConsole, .TaskSequenceEditor, .OsdCommon, .WqlQueryEngine
// and AdminUI.DialogFoundation): the dialog and task-sequence editor page bases the kit derives
// from, and the data the console hands them. Only the members the kit uses.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.AdminConsole.OsdCommon;
using Microsoft.ConfigurationManagement.ManagementProvider;

[assembly: InternalsVisibleTo("ConsoleHost")]

namespace Microsoft.ConfigurationManagement.AdminConsole
{
    public enum PropertyDataUpdateAction
    {
        Add,
    }

    /// <summary>What the console passes to a dialog or page: the connection and, for an editor page, the step object.</summary>
    public class SmsPageData
    {
        public ConnectionManagerBase ConnectionManager { get; set; }
        public IResultObject ProviderObject { get; set; }
    }

    /// <summary>The console action's form entry; CustomData is the text given to the action.</summary>
    public class SmsFormDescription
    {
        public string CustomData { get; set; }
    }

    public class SmsFormData
    {
        public SmsFormDescription Form { get; set; }
    }

    /// <summary>Base of the dialogs a console action opens.</summary>
    public class SmsCustomDialog : Form
    {
        public SmsCustomDialog()
        {
        }

        private SmsFormData FormData { get; set; }

        public SmsPageData PageData { get; private set; }

        public ConnectionManagerBase ConnectionManager => PageData?.ConnectionManager;

        public string CustomFormData => FormData?.Form?.CustomData;

        public string Title
        {
            get => Text;
            set => Text = value;
        }

        /// <summary>Called by the console before the dialog is shown.</summary>
        public virtual bool Initialize(Assembly assembly, SmsFormData formData, SmsPageData pageData)
        {
            FormData = formData;
            PageData = pageData;
            return true;
        }

        /// <summary>
        /// Queues an object (null = the parent node) for the console to refresh in its views; the
        /// stand-in console has no result views, so there is nothing to refresh.
        /// </summary>
        public void AddRefreshResultObject(IResultObject resultObject, PropertyDataUpdateAction action)
        {
        }

        public void InvokeUpdateDelegate()
        {
        }
    }
}

namespace Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor
{
    /// <summary>Base of a task-sequence editor page: edits the step object through PropertyManager.</summary>
    public class SmsOsdEditorPageControl : UserControl
    {
        public SmsOsdEditorPageControl()
        {
        }

        public SmsOsdEditorPageControl(SmsPageData pageData)
        {
            PageData = pageData;
        }

        public SmsPageData PageData { get; }

        public ConnectionManagerBase ConnectionManager => PageData?.ConnectionManager;

        /// <summary>The task-sequence editor the page is shown in.</summary>
        public TaskSequenceEditorDialog RootDialog { get; internal set; }

        /// <summary>The editor's tree node of the step being edited.</summary>
        public SmsTreeNode ParentNode { get; internal set; }

        /// <summary>The step object being edited.</summary>
        public IResultObject PropertyManager => PageData?.ProviderObject;

        /// <summary>The page has changes not yet applied.</summary>
        public bool Dirty { get; set; }

        protected void SetDirtyFlag(bool dirty)
        {
            Dirty = dirty;
        }

        /// <summary>Called by the editor once the page is created; the page starts without changes.</summary>
        public virtual void InitializePageControl()
        {
            Dirty = false;
        }

        /// <summary>Called by the editor on OK/Apply; false keeps the editor open.</summary>
        protected virtual bool ApplyChanges(out Control errorControl, out bool showError)
        {
            errorControl = null;
            showError = false;
            Dirty = false;
            return true;
        }

        internal bool Apply(out Control errorControl, out bool showError) => ApplyChanges(out errorControl, out showError);
    }

    /// <summary>Base of the Options tab beside an editor page.</summary>
    public class TaskSequenceOptionControl : UserControl
    {
        public TaskSequenceOptionControl()
        {
        }

        public TaskSequenceOptionControl(SmsPageData pageData)
        {
        }

        public string Title { get; set; }
    }

    public class TaskSequenceEditorDialog : Form
    {
        /// <summary>Tree nodes of steps whose references are broken, by step id.</summary>
        public Dictionary<Guid, SmsTreeNode> AllInvalidReferenceNodes { get; } = new Dictionary<Guid, SmsTreeNode>();
    }
}

namespace Microsoft.ConfigurationManagement.AdminConsole.OsdCommon
{
    public class SmsTreeNode : TreeNode
    {
    }
}

namespace Microsoft.ConfigurationManagement.AdminConsole.WqlQueryEngine
{
    /// <summary>Nothing of this namespace is used; the kit only imports it.</summary>
    public static class NamespaceMarker
    {
    }
}

namespace AdminUI.DialogFoundation
{
    /// <summary>Nothing of this namespace is used; the kit only imports it.</summary>
    public static class NamespaceMarker
    {
    }
}
