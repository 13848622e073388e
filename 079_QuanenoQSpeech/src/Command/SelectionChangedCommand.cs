namespace Quaneno.QSpeech.Command
{
    using System;

    using Quaneno.QSpeech.Core;
    using Quaneno.QSpeech.Gui;

    using SystemMath = System.Math;

    /// <summary>
    /// Reacts to a sentence selection moving by one place and moves the steps of the old sentence
    /// to the new one.
    /// </summary>
    internal class SelectionChangedCommand : ICommands
    {
        private readonly Int32 _oldValue;

        private readonly Int32 _newValue;

        public SelectionChangedCommand(Int32 oldValue, Int32 newValue)
            : base()
        {
            this._oldValue = oldValue;
            this._newValue = newValue;
        }

        public override void Execute(Object parameter)
        {
            try
            {
                // Only a move of exactly one place is handled; a jump of two or more, or no
                // change, leaves the steps alone.
                if (SystemMath.Abs(this._oldValue - this._newValue) != 1)
                {
                    return;
                }

                // The parameter must be an array holding the step, the project and the step table
                // in that order; anything shorter is ignored.
                Object[] value = parameter as Object[];

                if (value == null || 3 > value.Length)
                {
                    return;
                }

                NY3Step item = value[0] as NY3Step;
                QSpeechProject project = value[1] as QSpeechProject;
                NY3StepTable table = value[2] as NY3StepTable;

                if (item == null || project == null || table == null)
                {
                    return;
                }

                // A table equal to the one the project holds for its type is the main page; any
                // other table is handled as page two.
                Boolean isMainTable = project.Sentences.Items[table.TableType].Equals(table);

                // Moving up walks the table forward, so steps are handed over front to back until
                // the chosen step is reached.
                if (this._newValue < this._oldValue)
                {
                    if (isMainTable)
                    {
                        foreach (NY3Step step in table)
                        {
                            // Sentence numbers on steps are zero based while the selection values
                            // are one based, hence the minus one on both sides.
                            if (step.SentenceNO == this._oldValue - 1)
                            {
                                project.ModifySentence_Insert_Back(table.TableType, step, this._newValue - 1);
                            }

                            // The chosen step is still processed before the loop stops, so it
                            // moves together with the steps before it.
                            if (Object.ReferenceEquals(step, item))
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (NY3Step step in table)
                        {
                            if (step.SentenceNO == this._oldValue - 1)
                            {
                                project.ModifySentence_Insert_Back_Page2(table.TableType, step, this._newValue - 1);
                            }

                            if (Object.ReferenceEquals(step, item))
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (isMainTable)
                    {
                        // Moving down walks backward from the last step, so steps are handed over
                        // back to front until the chosen step is reached.
                        for (Int32 index = project.Sentences.Items[table.TableType].Count - 1; index >= 0; index--)
                        {
                            NY3Step step = table[index];

                            if (step.SentenceNO == this._oldValue - 1)
                            {
                                project.ModifySentence_Insert_Front(table.TableType, step, this._newValue - 1);
                            }

                            if (Object.ReferenceEquals(step, item))
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The bound comes from the page two sentences for this table type, not
                        // from the table itself.
                        for (Int32 index = project.Sentences_Page2.Items[table.TableType].Count - 1; index >= 0; index--)
                        {
                            NY3Step step = table[index];

                            if (step.SentenceNO == this._oldValue - 1)
                            {
                                project.ModifySentence_Insert_Front_Page2(table.TableType, step, this._newValue - 1);
                            }

                            if (Object.ReferenceEquals(step, item))
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
