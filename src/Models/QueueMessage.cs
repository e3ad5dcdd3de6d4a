/*
 * A user id with an action name and data text; no table row.
 */
using System;

namespace ImmunoTox.Models {
    public class QueueMessage {
        public Guid UserId { get; set; }
        public string Action { get; set; }
        public string Data { get; set; }
    }
}
