/*
 * Combines the EventApp fields with the AgendaAuditor fields IdAuditor, Auditor and
 * IdAgendaAuditor in one flat object.
 */
using System;

namespace REST.MediaPlanner.ViewModels.Spa
{
    public class EventVM
    {
        #region EventApp
        /// <summary>
        /// Id and the bool? flags can be null, which keeps an unset value apart from 0 or false.
        /// Start, End and the auditor ids are value types, so they default to DateTime.MinValue or
        /// 0 when unset.
        /// </summary>
        public int? Id { get; set; }
        public string Title { get; set; }
        public bool? AllDay { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// An array, so one event can carry several class names.
        /// </summary>
        public string[] ClassName { get; set; }
        public bool? Editable { get; set; }
        public bool? StartEditable { get; set; }
        public bool? DurationEditable { get; set; }
        public bool? ResourceEditable { get; set; }
        public string Rendering { get; set; }
        public bool? Overlap { get; set; }
        public string Color { get; set; }
        public string BackgroundColor { get; set; }
        public string BorderColor { get; set; }
        public string TextColor { get; set; }
        #endregion
        #region AgendaAuditor
        // Id do auditor 
        public int IdAuditor { get; set; }
        public string Auditor { get; set; }
        public int IdAgendaAuditor { get; set; }
        #endregion
    }
}
