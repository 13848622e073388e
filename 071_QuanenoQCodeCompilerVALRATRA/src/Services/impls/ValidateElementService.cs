/*
 * Remembers which elements have been marked, for as long as this service lives. Adding an element
 * twice keeps one entry, and membership follows the elements' own equality.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using System;
    using System.Collections.Generic;

    class ValidateElementService : IValidateElementService
    {
        HashSet<IQCodeElement> hashSet = new HashSet<IQCodeElement>();
        public void Add(IQCodeElement element)
        {
            hashSet.Add(element);
        }

        public bool Contains(IQCodeElement element)
        {
            return hashSet.Contains(element);
        }
    }
}
