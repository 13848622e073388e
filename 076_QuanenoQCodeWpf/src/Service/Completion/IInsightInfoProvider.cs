/*
 * Declares a lookup that returns InsightItem entries for a text in a given language, next to a
 * settable Body string.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Service.Completion
{
    interface IInsightInfoProvider
    {
        String Body { get; set; }

        IEnumerable<InsightItem> LookupContents(String text, String lang);
    }
}
