/*
 * Parses a command-line string with a table-driven shift-reduce parser and runs commands as
 * statements reduce. The static constructor builds the shared state and rule tables once. Each
 * instance turns its input into a UTF-8 memory stream, read by a CommandLexer that also receives
 * the option-to-command dictionary that AddCmd fills. Reductions in DoAction run an option with
 * its argument or an option alone, or pass a bare identifier to DefaultCommand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using QUT.Gppg;


namespace Quaneno.CommandLine.Parser
{
     /// <summary>
     /// These numbers are the terminal codes used in the state and rule tables, for example 4 for
     /// OPTION and 5 for ARG.
     /// </summary>
     internal enum Token { error = 1, EOF = 2, IDENTIFIER = 3, OPTION = 4, ARG = 5 };

     /// <summary>
     /// Semantic value on the value stack: s holds identifier or argument text, and cmd holds the
     /// command bound to an option.
     /// </summary>
     internal struct ValueType
     {
          public int n;
          public string s;
          public IClCommand cmd;
     }
 
     internal class CommandParser: ShiftReduceParser<ValueType, LexLocation>
     {
          private Dictionary<string, IClCommand> cmdMap;
          private static Dictionary<int, string> aliasses;
          private static Rule[] rules = new Rule[10];
          private static State[] states = new State[10];
          private static string[] nonTerms = new string[] 
          {
               "main", "arg", "option", "$accept", "smts", "statement", 
          };

          static CommandParser()
          {
               // Each state lists token/action pairs, where a positive action shifts to that state
               // and a negative one reduces by that rule, plus nonterminal/goto pairs; a lone
               // number is the default action, so state 0 reduces the empty smts rule.
               states[0] = new State(-4, new int[] { -1, 1, -5, 3 });
               states[1] = new State(new int[] { 2, 2 });
               states[2] = new State(-1);
               states[3] = new State(new int[] { 4, 8, 3, 9, 2, -2 }, new int[] { -6, 4, -3, 5 });
               states[4] = new State(-3);
               // After an option, ARG shifts to state 7, while OPTION, IDENTIFIER or EOF reduce by
               // rule 6, so an option with no following argument becomes a statement by itself.
               states[5] = new State(new int[] { 5, 7, 4, -6, 3, -6, 2, -6 }, new int[] { -2, 6 });
               states[6] = new State(-5);
               states[7] = new State(-9);
               states[8] = new State(-8);
               states[9] = new State(-7);

               for (int i = 0; i < states.Length; i ++)
               {
                   states[i].number = i;
               }
               
               // Rule 1 accepts main followed by EOF; the rest give smts -> smts statement | empty
               // and statement -> option arg | option | IDENTIFIER.
               rules[1] = new Rule(-4, new int[]{-1,2});
               rules[2] = new Rule(-1, new int[]{-5});
               rules[3] = new Rule(-5, new int[]{-5,-6});
               rules[4] = new Rule(-5, new int[]{});
               rules[5] = new Rule(-6, new int[]{-3,-2});
               rules[6] = new Rule(-6, new int[]{-3});
               rules[7] = new Rule(-6, new int[]{3});
               rules[8] = new Rule(-3, new int[]{4});
               rules[9] = new Rule(-2, new int[]{5});

          }
          
          public CommandParser(string str)
               : base(null)
          {
               cmdMap = new Dictionary<string, IClCommand>();
               MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(str));
               Scanner = new CommandLexer(ms, cmdMap);
               DefaultCommand = new DefaultCmd();

          }

          public IClCommand DefaultCommand // property
          {
              get; set; 
          }

          public void AddCmd(string option, IClCommand cmd)
          {
              cmdMap[option] = cmd;
          }
 
          private class DefaultCmd : SimpleCommand
          {
               protected override void Excute()
               {
                    
               }  
          }

          private void End()
          {
              // parse end, do nothing
          }
        
          /// <summary>
          /// A command that takes an argument receives arg; otherwise it runs with null and arg
          /// goes to DefaultCommand, so a no-argument option followed by "file.txt" runs the option
          /// with null, then DefaultCommand with "file.txt".
          /// </summary>
          private void DoCommandWithArg(IClCommand cmd, string arg)
          {
               if (cmd.NeedExtraArg())
               {
                    cmd.Excute(arg);
               }
               else
               {
                    cmd.Excute(null);
                    DefaultCommand.Excute(arg);
               }
          }
          
          private void DoCommand(IClCommand cmd)
          {
               cmd.Excute(null);
          }
          
        
        protected override void Initialize()
        {
            InitSpecialTokens((int)Token.error, (int)Token.EOF);
            InitStates(states);
            InitRules(rules);
            InitNonTerminals(nonTerms);
        }
        
        protected override void DoAction(int action)
        {
            switch (action)
            {
                        case 2: // main -> smts
                        { End(); 
                        }
                        break;
                        // The option's value sits one below the top of the stack and the argument
                        // on top, in right-hand-side order.
                        case 5: // statement -> option arg
                        { DoCommandWithArg(ValueStack[ValueStack.Depth-2].cmd, ValueStack[ValueStack.Depth-1].s); 
                        }
                        break;
                        case 6: // statement -> option
                        { DoCommand(ValueStack[ValueStack.Depth-1].cmd); 
                        }
                        break;
                        case 7: // statement -> IDENTIFIER
                        { DefaultCommand.Excute(ValueStack[ValueStack.Depth-1].s); 
                        }
                        break;
                        // Copies the command up to the option nonterminal so the statement
                        // reductions can read it.
                        case 8: // option -> OPTION
                        { CurrentSemanticValue.cmd = ValueStack[ValueStack.Depth-1].cmd; 
                        }
                        break;
                        case 9: // arg -> ARG
                        { CurrentSemanticValue.s = ValueStack[ValueStack.Depth-1].s; 
                        }
                        break;
            }
        }
        
        /// <summary> 
        /// Convert a terminal to a string representation. If the value of a
        /// terminal is below 256 it is a character literal; otherwise it is
        /// a character alias or (last chance) the numeric representation.
        /// </summary>
        protected override string TerminalToString(int terminal)
        {
            // An undefined Token value prints as its number, so that comparison fails and the code
            // falls through to CharToString, e.g. 43 as '+'.
            if (aliasses != null && aliasses.ContainsKey(terminal))
                return aliasses[terminal];
            else if (((Token)terminal).ToString() != terminal.ToString(CultureInfo.InvariantCulture))
                return ((Token)terminal).ToString();
            else
                return CharToString((char)terminal);
        }
    }
}
