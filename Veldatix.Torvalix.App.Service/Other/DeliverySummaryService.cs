/*
 * Renders a delivery summary as an HTML page for a WebView. Get loads the delivery, its plot and
 * every delivery of that plot. It then writes the buyers' names and address, a table of checklist
 * copies and a table of issues linked to any of those deliveries, and whichever buyer signatures
 * exist. Private helpers each return an HTML fragment that Get appends in order to one
 * StringBuilder, and the page is finally wrapped with the inline stylesheet from getStyle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;
using Xamarin.Forms;
using EmbeddedResources = Veldatix.Torvalix.App.Service.Localization.EmbeddedResources;

namespace Veldatix.Torvalix.App.Service.Other
{
    public class DeliverySummaryService : IDeliverySummaryService
    {
        private readonly IDeliveryRepository _deliveryRepository;
        private readonly IPlotRepository _plotRepository;
        private readonly ISignatureRepository _signatureRepository;
        private readonly IChecklistCopyRepository _checklistCopyRepository;
        private readonly IIssueRepository _issueRepository;
        private readonly ILinkHelper _linkHelper;
        private readonly IBlobExtensionFactory _blobExtensionFactory;
        private readonly IEnumDictionary _enumDictionary;

        /// <summary>
        /// Supplies the localized captions used for headings, column titles and signature labels.
        /// </summary>
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public DeliverySummaryService(IDeliveryRepository deliveryRepository, IPlotRepository plotRepository, ISignatureRepository signatureRepository,
            IChecklistCopyRepository checklistCopyRepository, IIssueRepository issueRepository, ILinkHelper linkHelper,
            IBlobExtensionFactory blobExtensionFactory, IEnumDictionary enumDictionary)
        {
            this._deliveryRepository = deliveryRepository;
            this._plotRepository = plotRepository;
            this._signatureRepository = signatureRepository;
            this._checklistCopyRepository = checklistCopyRepository;
            this._issueRepository = issueRepository;
            this._linkHelper = linkHelper;
            this._blobExtensionFactory = blobExtensionFactory;
            this._enumDictionary = enumDictionary;
        }

        /// <summary>
        /// Expects deliveryId to resolve to a stored delivery whose plot exists, since both are
        /// used without null checks.
        /// </summary>
        public HtmlWebViewSource Get(Guid? deliveryId)
        {
            var htmlWebViewSource = new HtmlWebViewSource();
            var body = new System.Text.StringBuilder();

            var delivery = this._deliveryRepository.GetById(deliveryId);
            var plot = this._plotRepository.GetById(delivery.PlotId);
            // Collecting all deliveries of the plot makes the tables cover the whole plot, not
            // only the requested delivery.
            var plotDeliveries = this._deliveryRepository.FindSet(x => x.PlotId == plot.SystemId).ToList();

            body.Append(this.getBuyerNameAndAddress(plot.BuyerName, plot.SecondBuyerName, plot.Address, plot.PostCode, plot.City));
            // This div is closed at the end of Get, so the tables and signatures all sit inside
            // it, below the rule.
            body.Append("<div style=\"clear: both;\"><br/><hr/>");

            var checklistCopyIds = new List<Guid?>();
            foreach (var plotDelivery in plotDeliveries)
            {
                // Ids linked to each delivery are pooled so the checklist copies can be loaded in
                // one query by SystemId.
                checklistCopyIds.AddRange(_linkHelper.GetDeepEntityIdsByType<ChecklistCopy>(plotDelivery, true));
            }

            var plotDeliveryChecklistCopies = this._checklistCopyRepository.FindSetByField<ChecklistCopy, Guid?>(nameof(ChecklistCopy.SystemId), checklistCopyIds).ToList();
            // Writes the header, one row per loaded checklist copy, then the closing tag, so an
            // empty result still renders a headed empty table.
            body.Append(this.getChecklistCopyTableHeader());
            foreach (var checklistCopy in plotDeliveryChecklistCopies)
            {
                body.Append(this.getChecklistCopyTableRow(checklistCopy));
            }
            body.Append(this.getChecklistCopyTableFooter());

            var issueIds = new List<Guid?>();
            foreach (var plotDelivery in plotDeliveries)
            {
                issueIds.AddRange(_linkHelper.GetDeepEntityIdsByType<Issue>(plotDelivery, true));
            }

            // Issues follow the same pooled-id lookup and table layout as the checklist copies.
            var plotDeliveryIssues = this._issueRepository.FindSetByField<Issue, Guid?>(nameof(Issue.SystemId), issueIds).ToList();
            body.Append(this.getIssueTableHeader());
            foreach (var issue in plotDeliveryIssues)
            {
                body.Append(this.getIssueTableRow(issue));
            }
            body.Append(this.getIssueTableFooter());

            // A signature section is written only when a signature record is found for the id, and
            // the out variable is reused for the second buyer.
            if (tryGetBase64Signature(delivery.BuyerSignatureId, out var base64signature))
            {
                body.Append(this.getSignature(base64signature, this._res.BuyerSignature));
            }

            if (tryGetBase64Signature(delivery.SecondBuyerSignatureId, out base64signature))
            {
                body.Append(this.getSignature(base64signature, this._res.SecondBuyerSignature));
            }

            body.Append("</div>");

            // The stylesheet is placed directly inside html, ahead of the body.
            htmlWebViewSource.Html = $"<html>{this.getStyle()}<body>{body}</body></html>";
            return htmlWebViewSource;
        }

        /// <summary>
        /// Returns fixed CSS: small Verdana text, full-width collapsed tables with grey text, a
        /// grey bottom border under each row and a light background on odd rows.
        /// </summary>
        private string getStyle()
        {
            var style = new System.Text.StringBuilder();
            style.Append("<style>");
            style.Append("body {");
            style.Append("font-family: verdana;");
            style.Append("font-size: small;");
            style.Append("}");
            style.Append("table {");
            style.Append("border-collapse: collapse;");
            style.Append("color: #777;");
            style.Append("width: 100%;");
            style.Append("margin-bottom: 20px;");
            style.Append("}");
            style.Append("tr {");
            style.Append("border-bottom-width: 1px;");
            style.Append("border-bottom-style: solid;");
            style.Append("border-bottom-color: #C0C0C0;");
            style.Append("}");
            style.Append("table tr:nth-child(odd) {");
            style.Append("background-color: #F8F8F8;");
            style.Append("}");
            style.Append("th, td {");
            style.Append("padding: 5px;");
            style.Append("text-align: left;");
            style.Append("}");
            style.Append("</style>");
            return style.ToString();
        }

        /// <summary>
        /// Writes one line each for the buyer, the optional second buyer, the address, and the
        /// postcode with city, HTML-encoding each value.
        /// </summary>
        private string getBuyerNameAndAddress(string buyerName, string secondBuyerName, string address, string postCode, string city)
        {
            var buyerNameAndAddress = new System.Text.StringBuilder();
            buyerNameAndAddress.Append("<div align=\"left\">");
            buyerNameAndAddress.Append("<h7>" + HttpUtility.HtmlEncode(buyerName) + "</h7><br/>");
            if (!secondBuyerName.IsNullOrEmpty())
            {
                buyerNameAndAddress.Append("<h7>" + HttpUtility.HtmlEncode(secondBuyerName) + "</h7><br/>");
            }

            buyerNameAndAddress.Append("<h7>" + HttpUtility.HtmlEncode(address) + "</h7><br/>");
            // The postcode gets a trailing space only when present, so the city never starts with
            // a blank. Example: "PC" and "Town" give "PC Town", and an empty postcode gives just
            // "Town".
            if (!postCode.IsNullOrEmpty())
            {
                postCode += " ";
            }

            buyerNameAndAddress.Append("<h7>" + HttpUtility.HtmlEncode(postCode) + HttpUtility.HtmlEncode(city) + "</h7><br/>");
            buyerNameAndAddress.Append("</div>");
            return buyerNameAndAddress.ToString();
        }

        private string getChecklistCopyTableHeader()
        {
            // Ends with an empty row after the column titles.
            return "<h4>" + this._res.Checklists + "</h4><table><tr><th>" + this._res.Description + "</th><th>" + this._res.Status + "</th></tr><tr></tr>";
        }

        private string getChecklistCopyTableRow(ChecklistCopy checklistCopy)
        {
            // The description is HTML-encoded, and the status cell shows the enum translation of
            // the copy's status.
            return "<tr><td>" + HttpUtility.HtmlEncode(checklistCopy.Description) + "</td><td>" + this._enumDictionary.GetTranslation(checklistCopy.Status) + "</td></tr>";
        }

        private string getChecklistCopyTableFooter()
        {
            return "</table>";
        }

        private string getIssueTableHeader()
        {
            return "<h4>" + this._res.Issues + "</h4><table><tr><th>" + this._res.Description + "</th><th>" + this._res.Status + "</th></tr><tr></tr>";
        }

        private string getIssueTableRow(Issue issue)
        {
            return "<tr><td>" + HttpUtility.HtmlEncode(issue.Description) + "</td><td>" + this._enumDictionary.GetTranslation(issue.Status) + "</td></tr>";
        }

        private string getIssueTableFooter()
        {
            return "</table>";
        }

        private string getSignature(string base64Signature, string caption)
        {
            // Embeds the base64 text as an inline data URI at a fixed size of 125 by 125 pixels,
            // with the caption as heading.
            return "<h4>" + caption + "</h4><img height=\"125\" width=\"125\" src=\"data:;base64," + base64Signature + "\" alt=" + this._res.Signature + ">";
        }

        /// <summary>
        /// Finds the signature whose ParentId equals the given id and returns its blob as base64
        /// text. On no match it returns false with an empty string.
        /// </summary>
        private bool tryGetBase64Signature(Guid? parentId, out string base64Signature)
        {
            base64Signature = string.Empty;

            if (!this._signatureRepository.TryGet(x => x.ParentId == parentId, out var signature))
            {
                return false;
            }

            var blobExtension = this._blobExtensionFactory.GetBlobExtension<Signature>(signature, this._signatureRepository);
            // The blob is used as base64 text as it stands: its bytes are decoded as UTF-8 and not
            // encoded again.
            base64Signature = System.Text.Encoding.UTF8.GetString(blobExtension.GetBlob());
            return true;
        }
    }
}
