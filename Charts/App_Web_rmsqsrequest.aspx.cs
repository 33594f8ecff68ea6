public partial class _RMSQSRequest : System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Exposes the request's profile typed as DefaultProfile; the cast means a profile object of
    /// any other type throws InvalidCastException on access.
    /// </summary>
    protected global::System.Web.Profile.DefaultProfile Profile
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    /// <summary>
    /// Typed access to the application object for the current request; throws InvalidCastException
    /// if it is not an ASP.global_asax instance.
    /// </summary>
    protected global::ASP.global_asax ApplicationInstance
    {
        [System.Diagnostics.DebuggerNonUserCode]
        get
        {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
}

namespace ASP
{
    using System.Diagnostics;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Configuration;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    /// <summary>
    /// Handler for ~/RMSQSRequest.aspx, built on the partial _RMSQSRequest page so that its
    /// Page_Load runs within the normal page lifecycle.
    /// </summary>
    [CompilerGlobalScope]
    public class rmsqsrequest_aspx : _RMSQSRequest, System.Web.IHttpHandler
    {
        /// <summary>
        /// Static, so shared by every instance: the first constructor call fills __fileDependencies
        /// and sets this flag, and later calls reuse the stored value.
        /// </summary>
        private static bool @__initialized;

        private static object @__fileDependencies;

        [DebuggerNonUserCode]
        public rmsqsrequest_aspx()
        {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/RMSQSRequest.aspx";
            if ((global::ASP.rmsqsrequest_aspx.@__initialized == false))
            {
                dependencies = new string[2];
                dependencies[0] = "~/RMSQSRequest.aspx";
                dependencies[1] = "~/RMSQSRequest.aspx.cs";
                global::ASP.rmsqsrequest_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.rmsqsrequest_aspx.@__initialized = true;
            }
            // ScriptTimeout is measured in seconds, so each request gets 30,000,000 seconds before
            // ASP.NET stops it.
            this.Server.ScriptTimeout = 30000000;
        }

        [DebuggerNonUserCode]
        private void @__BuildControlTree(global::ASP.rmsqsrequest_aspx @__ctrl)
        {
            @__ctrl.EnableViewStateMac = true;
            @__ctrl.EnableEventValidation = false;
            this.InitializeCulture();
        }

        [DebuggerNonUserCode()]
        protected override void FrameworkInitialize()
        {
            // Base initialization runs first; the dependency registration then uses the static
            // list that the constructor must already have built.
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.rmsqsrequest_aspx.@__fileDependencies);
            // Request validation is disabled for this page, so ASP.NET does not check incoming
            // values such as UserId before Page_Load reads them.
            this.ValidateRequestMode = System.Web.UI.ValidateRequestMode.Disabled;
        }

        [DebuggerNonUserCode()]
        public override int GetTypeHashCode()
        {
            // Returns a fixed value, so every instance reports the same type hash.
            return 5381;
        }

        [DebuggerNonUserCode()]
        public override void ProcessRequest(global::System.Web.HttpContext context)
        {
            base.ProcessRequest(context);
        }
    }
}

namespace __ASP
{
    using System.Diagnostics;
    using System.Resources;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Configuration;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    internal class FastObjectFactory_app_web_rmsqsrequest_aspx_cdcab7d2
    {
        /// <summary>
        /// The private constructor means the type only serves as a holder for the static Create
        /// method.
        /// </summary>
        private FastObjectFactory_app_web_rmsqsrequest_aspx_cdcab7d2()
        {
        }

        private static object Create_ASP_rmsqsrequest_aspx()
        {
            return new ASP.rmsqsrequest_aspx();
        }
    }
}
