/*
 * Plain data classes shaped like the client record JSON that CertificateController deserializes
 * with JavaScriptSerializer. The lower-case, underscored property names have to equal the JSON
 * keys for the values to be filled.
 */
using System;
using System.Collections.Generic;

namespace SolroRix.Class
{
    public class AgentDownloadLinks
    {
        public string win_without_deps { get; set; }
        public string osx { get; set; }
        public string linux_cert { get; set; }
    }

    public class ResponsibleUser
    {
        public string name { get; set; }
        public string email { get; set; }
    }

    public class AppliedBy
    {
        public string name { get; set; }
        public string email { get; set; }
    }

    public class TemplateHistory
    {
        public string template_name { get; set; }
        public AppliedBy applied_by { get; set; }
        public DateTime applied_at { get; set; }
    }

    public class client
    {
        public int cid { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Typed as object, so any JSON value for alias deserializes here, null included.
        /// </summary>
        public object alias { get; set; }
        /// <summary>
        /// Its linux_cert link is the one the certificate download reads.
        /// </summary>
        public AgentDownloadLinks agent_download_links { get; set; }
        public List<ResponsibleUser> responsible_users { get; set; }
        public List<TemplateHistory> template_history { get; set; }
    }



}
