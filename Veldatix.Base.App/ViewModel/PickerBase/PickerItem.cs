/*
 * Plain data record for one picker row; SearchDescription holds the text that filter terms are
 * matched against.
 */
using System;

namespace Veldatix.Base.App.ViewModel.PickerBase
{
    public class PickerItem
    {
        public Guid? SystemId { get; set; }

        public int? Idx { get; set; }

        public string? Code { get; set; }

        public string? Description { get; set; }

        public string? AdditionalCode { get; set; }

        public string? SearchDescription { get; set; }

        public PickerType Type { get; set; }
    }
}
