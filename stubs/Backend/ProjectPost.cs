// Part of the backend stand-in (see Backend.cs): applies a ProjectPost replication message to the project data
// it holds and answers, for each record it applied, the ResponseData the app's ProjectSender reads: new checklist
// copies and issues get the next number (their lines keep their dependencies), new settlement lines the next line number; a settlement or extension line for
// a quantity or extension the project has not is answered with a message and not applied.
using System.Text.Json.Nodes;

namespace Veldatix.Torvalix.Backend
{
    public class ProjectPost
    {
        // NAV table numbers the app reads in ResponseData.Table (Veldatix.Torvalix.Shared.Model.Enums.BackendTable).
        private const int PlotTable = 11012500, PlotCommentTable = 11012518, DeliveryTable = 11012507, ChecklistCopyTable = 11125902,
            ChecklistCopyLineTable = 11125903, ChecklistCopyLinkTable = 11125904, IssueTable = 11125907, IssueLinkTable = 11125908,
            ResponsibilityCodeTable = 5714, SettlementLineTable = 11072254, SettlementLineCommentTable = 11072257, ExtensionLineTable = 11012502,
            ExtensionLineCommentTable = 11012511, SignatureTable = 11012501;

        private const int Deleted = 3;

        private readonly JsonObject _projectData;
        private readonly List<object> _responses = new List<object>();

        public ProjectPost(JsonObject projectData)
        {
            _projectData = projectData;
        }

        public List<object> Apply(JsonObject projectComposite)
        {
            foreach (var plot in items(projectComposite, "Plots"))
            {
                var plotId = (string)plot["Plot"]?["SystemId"];
                signature(plot["Signature"], PlotTable);
                foreach (var comment in items(plot, "Comments"))
                {
                    store("PlotComments", comment, "CorrelationId", PlotCommentTable);
                }

                foreach (var delivery in items(plot, "Deliveries"))
                {
                    store("Deliveries", delivery["Delivery"] as JsonObject, "SystemId", DeliveryTable);
                    signature(delivery["BuyerSignature"], SignatureTable);
                    signature(delivery["SecondBuyerSignature"], SignatureTable);
                    links(delivery, 3, (string)delivery["Delivery"]?["SystemId"]);
                }

                foreach (var settlementLine in items(plot, "SettlementLines"))
                {
                    if (refused(settlementLine["SettlementLine"] as JsonObject, "SettlementQuantityId", "SettlementQuantities", SettlementLineTable))
                    {
                        continue;
                    }

                    store("SettlementLines", settlementLine["SettlementLine"] as JsonObject, "SystemId", SettlementLineTable, lineNo: true);
                    foreach (var comment in items(settlementLine, "Comments"))
                    {
                        store("SettlementLineComments", comment, "CorrelationId", SettlementLineCommentTable);
                    }
                }

                foreach (var extensionLine in items(plot, "ExtensionLines"))
                {
                    if (refused(extensionLine["ExtensionLine"] as JsonObject, "ExtensionId", "Extensions", ExtensionLineTable))
                    {
                        continue;
                    }

                    store("ExtensionLines", extensionLine["ExtensionLine"] as JsonObject, "SystemId", ExtensionLineTable);
                    foreach (var comment in items(extensionLine, "Comments"))
                    {
                        store("ExtensionLineComments", comment, "CorrelationId", ExtensionLineCommentTable);
                    }
                }

                links(plot, 1, plotId);
            }

            foreach (var element in items(projectComposite, "Elements"))
            {
                links(element, 2, (string)element["Element"]?["SystemId"]);
            }

            links(projectComposite, 0, (string)projectComposite["Project"]?["SystemId"]);
            return _responses;
        }

        /// <summary>The checklist copies and issues linked to a record (LinkedToType, id), with what they hold.</summary>
        private void links(JsonObject composite, int linkedToType, string linkedToId)
        {
            foreach (var link in items(composite, "ChecklistCopyLinks"))
            {
                var checklistCopy = link["ChecklistCopyComposite"] as JsonObject;
                var copy = checklistCopy?["ChecklistCopy"] as JsonObject;
                if (copy != null)
                {
                    store("ChecklistCopies", copy, "SystemId", ChecklistCopyTable, "C");
                    signature(checklistCopy["Signature"], PlotTable);
                    foreach (var line in items(checklistCopy, "ChecklistCopyLines"))
                    {
                        store("ChecklistCopyLines", line["ChecklistCopyLine"] as JsonObject, "SystemId", ChecklistCopyLineTable);
                        dependencies((string)line["ChecklistCopyLine"]?["SystemId"], items(line, "ChecklistCopyLineDependencies"));
                        foreach (var comment in items(line, "Comments"))
                        {
                            store("ChecklistCopyLineComments", comment, "CorrelationId", ResponsibilityCodeTable);
                        }

                        links(line, 5, (string)line["ChecklistCopyLine"]?["SystemId"]);
                    }
                }

                var stored = new JsonObject { ["SystemId"] = (string)link["SystemId"], ["ChecklistCopyId"] = (string)copy?["SystemId"], ["LinkedToType"] = linkedToType, ["LinkedToId"] = linkedToId, ["LastModified"] = link["LastModified"]?.DeepClone(), ["ModificationStatus"] = link["ModificationStatus"]?.DeepClone() };
                store("ChecklistCopyLinks", stored, "SystemId", ChecklistCopyLinkTable);
            }

            foreach (var link in items(composite, "IssueLinks"))
            {
                var issueComposite = link["IssueComposite"] as JsonObject;
                var issue = issueComposite?["Issue"] as JsonObject;
                if (issue != null)
                {
                    store("Issues", issue, "SystemId", IssueTable, "I");
                    foreach (var comment in items(issueComposite, "Comments"))
                    {
                        store("IssueComments", comment, "CorrelationId", ResponsibilityCodeTable);
                    }

                    links(issueComposite, 4, (string)issue["SystemId"]);
                }

                var stored = new JsonObject { ["SystemId"] = (string)link["SystemId"], ["IssueId"] = (string)issue?["SystemId"], ["LinkedToType"] = linkedToType, ["LinkedToId"] = linkedToId, ["LastModified"] = link["LastModified"]?.DeepClone(), ["ModificationStatus"] = link["ModificationStatus"]?.DeepClone() };
                store("IssueLinks", stored, "SystemId", IssueLinkTable);
            }
        }

        /// <summary>
        /// A line for a quantity or extension the project has not is not applied: the answer says so (Message), as the
        /// backend answers what it cannot process.
        /// </summary>
        private bool refused(JsonObject line, string field, string list, int table)
        {
            var id = (string)line?[field];
            if (line == null || (_projectData[list] as JsonArray ?? new JsonArray()).Any(x => (string)x!["SystemId"] == id))
            {
                return false;
            }

            _responses.Add(new { Table = table, CorrelationId = (string)line["SystemId"], Key = new object[] { (string)line["SystemId"] }, LastModified = line["LastModified"]?.DeepClone(),
                Message = $"{(string)line["Description"]}: the project has no {field.Replace("Id", "")} {id}." });
            return true;
        }

        /// <summary>Keeps a checklist copy line's dependencies (which answer shows it) as sent, in place of those it had.</summary>
        private void dependencies(string lineId, IEnumerable<JsonObject> sent)
        {
            var stored = (_projectData["ChecklistCopyLineDependencies"] ??= new JsonArray()).AsArray();
            foreach (var dependency in stored.Where(x => (string)x!["ChecklistCopyLineId"] == lineId).ToList())
            {
                stored.Remove(dependency);
            }

            foreach (var dependency in sent)
            {
                stored.Add(dependency.DeepClone());
            }
        }

        private void signature(JsonNode signature, int table)
        {
            if (signature is JsonObject value)
            {
                store("Signatures", value, "ParentId", table);
            }
        }

        /// <summary>Keeps the record in its list (or removes it when deleted) and answers for it; a new record without a number gets the next one.</summary>
        private void store(string list, JsonObject record, string correlationField, int table, string numberPrefix = null, bool lineNo = false)
        {
            if (record == null)
            {
                return;
            }

            var correlationId = (string)record[correlationField];
            var stored = (_projectData[list] ??= new JsonArray()).AsArray();
            var existing = stored.FirstOrDefault(x => (string)x![correlationField] == correlationId);
            object[] key = null;
            if (numberPrefix != null)
            {
                var number = (string)existing?["No"] ?? (string)record["No"];
                if (string.IsNullOrEmpty(number))
                {
                    number = $"{numberPrefix}{stored.Count + 1:D5}";
                }

                record["No"] = number;
                key = new object[] { number };
            }

            if (lineNo)
            {
                // A new line gets the next line number, an existing one keeps its own.
                var number = (int?)existing?["LineNo"] ?? ((int?)record["LineNo"] is int given && given > 0 ? given : 10000 * (stored.Count + 1));
                record["LineNo"] = number;
                key = new object[] { number };
            }

            if (existing != null)
            {
                stored.Remove(existing);
            }

            if ((int?)record["ModificationStatus"] != Deleted)
            {
                var copy = record.DeepClone().AsObject();
                copy["ModificationStatus"] = 0;
                stored.Add(copy);
            }

            _responses.Add(new { Table = table, CorrelationId = correlationId, Key = key ?? new object[] { correlationId }, LastModified = record["LastModified"]?.DeepClone(), Message = (string)null });
        }

        private static IEnumerable<JsonObject> items(JsonObject composite, string name)
            => (composite?[name] as JsonArray ?? new JsonArray()).OfType<JsonObject>();
    }
}
