/*
 * Records option statements from one section into a caller-supplied dictionary keyed by option id,
 * turning each text value into a typed object. SetValue looks the key up within the current
 * section, reports unknown or already-set options, creates the option's value converter by
 * reflection, and stores an entry only when conversion succeeds. The constructor keeps the
 * caller's dictionary itself, so each stored option is visible to the caller at once.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.Builders
{
    class GenericOptionSetter<T>:IQCodeOptionSetter where T:OptionItem,new()
    { 
        Dictionary<OptionId, T> optionMap = new Dictionary<OptionId, T>();
        SectionId currentSection;
        

        public GenericOptionSetter(Dictionary<OptionId, T> options, SectionId section = SectionId.OPTION)
        {
            optionMap = options;
            currentSection = section;
        }


        Options.OptionIdManager IdManager = new Options.OptionIdManager();

        public void SetValue(IErrorCollect ec,Quaneno.Core.ITextLocation nameLoc, Quaneno.Core.ITextLocation valLoc,Quaneno.Core.ITextLocation stmtLocation, string key, string value)
        {
            var manager = new Options.OptionIdManager();
            var optId = manager.FindOptionId(key,currentSection);
            if (optId == OptionId.UNKNOWN)
            {
                ec.Add(valLoc, QCodeErrorId.CONFIG_UNKNOWN_OPTION, key);
                return;
            }

            // The first definition wins: a repeat is reported at the whole statement and ignored,
            // leaving the stored value unchanged.
            if(optionMap.ContainsKey(optId))
            {
                ec.Add(stmtLocation, QCodeErrorId.REDEFINED_OPTION,IdManager.GetName(optId));
                return; 
            }
                        

            var converter = Activator.CreateInstance(manager.GetConverterType(optId)) as Options.IOptionValueConverter;
            if (converter == null)
            {
                ec.Add(nameLoc, QCodeErrorId.UNKNOWN, "option converter error.");
                return;
            }

            object converted;
            // On failed conversion nothing is stored; the converter receives ec and so any error
            // for the value comes from it.
            if (converter.TryConvertFrom(value, valLoc,ec, out converted))
            {
                optionMap.Add(optId,new T() { NameLocation = nameLoc, Value = converted, ValueLocation = valLoc });                                                
            }
            
        }
    }
}
