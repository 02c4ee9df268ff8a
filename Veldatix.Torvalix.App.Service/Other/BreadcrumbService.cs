/*
 * Keeps an in-memory, ordered list of visited screens and renders it as one readable path. Push
 * appends an entry with a new id unless the same name was pushed within the last second. Remove
 * and UpdateAndGetPath act on that id, and GetPath joins the titles in push order with " - ". All
 * methods share the one list, and the path only shrinks through Remove or Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Service.Other
{
    /// <summary>
    /// Handles navigation history human readable which can be for example used by logging or crash analytic software to diagnose the stack-trace.
    /// </summary>
    public class BreadcrumbService : IBreadcrumbService
    {
        private readonly List<Breadcrumb> _breadcrumbs = new List<Breadcrumb>();

        /// <summary>
        /// Based on navigation changes breadcrumb name and title are pushed.
        /// </summary>
        public Guid Push(string name, string title)
        {
            // Any entry with this name pushed at or after one second ago counts as a repeat.
            // Example: pushes at 0 ms and 400 ms return the same id, while a push at 1500 ms has a
            // threshold of 500 ms and adds a new entry.
            var threshold = DateTime.Now.AddMilliseconds(-1000);
            var breadcrumb = this._breadcrumbs.FirstOrDefault(b => b.Name == name && b.PushedAt >= threshold);
            if (breadcrumb is null)
            {
                breadcrumb = new Breadcrumb
                {
                    Id = Guid.NewGuid(),
                    Name = name,
                    Title = title,
                    PushedAt = DateTime.Now
                };

                this._breadcrumbs.Add(breadcrumb);
                return breadcrumb.Id;
            }

            // A repeat keeps the stored title, so the title passed in this call is dropped.
            return breadcrumb.Id;
        }

        public void Remove(Guid id)
        {
            var breadcrumb = this._breadcrumbs.FirstOrDefault(b => b.Id == id);
            if (breadcrumb != null)
            {
                this._breadcrumbs.Remove(breadcrumb);
            }
        }

        public void Clear()
        {
            this._breadcrumbs.Clear();
        }

        public string GetPath()
        {
            // Example: Dwellings - Details - Manage elements - DWL-4(SH)-F78(CAPE5) - HOUSE MODEL:CAPE2
            return string.Join(" - ", this._breadcrumbs.Select(b => b.Title));
        }

        /// <summary>
        /// The second element holds the whole joined path, not just the title passed in.
        /// </summary>
        public (Guid breadcrumbId, string title) PushAndGetPath(string name, string title)
        {
            var breadcrumbId = this.Push(name, title);
            var path = this.GetPath();
            return (breadcrumbId, path);
        }

        /// <summary>
        /// An unknown id changes nothing, but the current path is still returned.
        /// </summary>
        public string UpdateAndGetPath(Guid id, string title)
        {
            var breadcrumb = this._breadcrumbs.FirstOrDefault(b => b.Id == id);
            if (breadcrumb != null)
            {
                breadcrumb.Title = title;
            }

            return this.GetPath();
        }
    }
}
