/*
 * Records elements in a set so that later checks can ask whether an element was already added.
 * Adding the same element twice leaves one entry, with sameness decided by the element type's
 * equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp;
using Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class ValidateElementService : Services.IValidateElementService
    {
        HashSet<QCodeElement> hashSet = new HashSet<QCodeElement>();
        public void Add(QCodeElement element)
        {
            hashSet.Add(element);
        }

        public bool Contains(QCodeElement element)
        {
            return hashSet.Contains(element);
        }
    }
}
