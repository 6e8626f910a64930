// Stand-in for the framework: the value and command controls of the views.
namespace Welririx.UI.Web.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// A value control bound to a component of its applet. Bind = "&lt;CompList id&gt;.&lt;property path&gt;":
    /// a posted value is written into that property before the event runs, and the control shows
    /// the property's value unless the applet set the control's value itself.
    /// </summary>
    internal interface IBoundControl
    {
        string Bind { get; set; }
    }

    /// <summary>
    /// A text box. Markup: Bind, Required, Format, MaxSize, Event (raised when the text was changed) and
    /// PopupEvent (a "..." button next to the box that raises the applet event with the box as SourceID).
    /// </summary>
    public class EditBox : TextBox, IPostBackEventHandler, IBoundControl
    {
        public enum TextFormats
        {
            Char,
            Integer,
            Date
        }

        public string Bind { get; set; }
        public bool Required { get; set; }
        public TextFormats Format { get; set; }
        public int MaxSize { get { return MaxLength; } set { MaxLength = value; } }
        public string PopupEvent { get; set; }

        /// <summary>The applet event raised when the text was changed (optional).</summary>
        public string Event { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (!string.IsNullOrEmpty(Event))
            {
                AutoPostBack = true;
                TextChanged += (sender, args) => ((Page)Page).RaiseAppletEvent(Event, ID);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (!string.IsNullOrEmpty(PopupEvent))
                writer.Write("<a class=\"wx-popup\" href=\"{0}\">...</a>", HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, "popup")));
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            ((Page)Page).RaiseAppletEvent(PopupEvent, ID);
        }
    }

    /// <summary>A multi-line text box for comments.</summary>
    public class HTMLComments : TextBox, IBoundControl
    {
        public HTMLComments()
        {
            TextMode = TextBoxMode.MultiLine;
            Rows = 4;
        }

        public string Bind { get; set; }
    }

    /// <summary>A check box; Event (optional) names the applet event raised when it is changed.</summary>
    public class CheckBox : System.Web.UI.WebControls.CheckBox, IBoundControl
    {
        public string Event { get; set; }
        public string Bind { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (!string.IsNullOrEmpty(Event))
            {
                AutoPostBack = true;
                CheckedChanged += (sender, args) => ((Page)Page).RaiseAppletEvent(Event, ID);
            }
        }
    }

    public class Label : System.Web.UI.WebControls.Label, IBoundControl
    {
        public string Bind { get; set; }
    }

    /// <summary>A group of controls, shown as a fieldset with GroupingText as legend.</summary>
    public class GroupBox : Panel
    {
    }

    /// <summary>One choice of a DropDownBox.</summary>
    public class DropDownItem : Control
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }

    /// <summary>A select box whose choices are its DropDownItem children; Event (optional) is raised on change.</summary>
    [ParseChildren(false)]
    public class DropDownBox : WebControl, IPostBackDataHandler, IBoundControl
    {
        private string m_selected;

        public DropDownBox()
            : base(HtmlTextWriterTag.Select)
        {
        }

        public string Event { get; set; }
        public string Bind { get; set; }
        public bool Required { get; set; }

        public IEnumerable<DropDownItem> Items { get { return Controls.OfType<DropDownItem>(); } }

        public string SelectedValue
        {
            get { return m_selected ?? (Items.FirstOrDefault() == null ? string.Empty : Items.First().Value); }
            set { m_selected = value; }
        }

        public void AddItem(DropDownItem item)
        {
            Controls.Add(item);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.RegisterRequiresPostBack(this);
            // The choice shown: a post changes the choice only when it posts another one.
            ViewState["Shown"] = SelectedValue;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (!string.IsNullOrEmpty(Event))
                writer.AddAttribute("onchange", Page.ClientScript.GetPostBackEventReference(this, string.Empty));
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (DropDownItem item in Items)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Value, item.Value ?? item.Text);
                if ((item.Value ?? item.Text) == SelectedValue)
                    writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                writer.RenderBeginTag(HtmlTextWriterTag.Option);
                writer.WriteEncodedText(item.Text ?? item.Value ?? string.Empty);
                writer.RenderEndTag();
            }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == null || posted == m_selected)
                return false;
            m_selected = posted;
            return posted != ViewState["Shown"] as string;
        }

        public void RaisePostDataChangedEvent()
        {
            if (!string.IsNullOrEmpty(Event))
                ((Page)Page).RaiseAppletEvent(Event, ID);
        }
    }

    /// <summary>
    /// A submit button. Event names the applet event; Source (optional) the control ID passed as
    /// SourceID; ViewAccessId the access item needed to see it.
    /// </summary>
    public class Button : System.Web.UI.WebControls.Button
    {
        public enum PredefinedButtons
        {
            None,
            Save
        }

        public string Event { get; set; }
        public string Source { get; set; }
        public PredefinedButtons PredefinedType { get; set; }
        public int ViewAccessId { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            ((Page)Page).RaiseAppletEvent(Event, Source ?? ID);
        }
    }

    /// <summary>A bar of buttons (its Button children).</summary>
    [ParseChildren(false)]
    public class NavigationBar : Panel
    {
        public IList<Button> Items { get { return Controls.OfType<Button>().ToList(); } }
    }

    /// <summary>A placeholder that SwapView fills with a user control (.ascx).</summary>
    public class UserControlContainer : PlaceHolder
    {
        public string Url { get; internal set; }
    }
}
