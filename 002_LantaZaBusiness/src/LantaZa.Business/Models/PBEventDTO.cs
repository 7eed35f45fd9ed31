/*
 * Holds one event with an optional date, the event text and a list of attachment records.
 */
using System;
using System.Collections.Generic;

namespace LantaZa.Business.Models
{
    public class PBEventDTO
    {
        public DateTime? EventDate { get; set; }

        public string Event { get; set; }

        public IList<PBEventAttachmentDTO> Attachements { get; set; }
    }
}
