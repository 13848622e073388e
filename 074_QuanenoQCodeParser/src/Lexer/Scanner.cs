/*
 * Turns the input characters into tokens for a GPPG-based parser. It runs a table-driven state
 * machine, keeps the longest match by saving the last accepting position, and then runs the action
 * tied to the state it reached. Actions set yylval, return a token code, or change the start
 * condition with BEGIN, yy_push_state and yy_pop_state, so later matches depend on what came
 * before. Shared fields such as currentSectionState and c_brace_level carry context from one call
 * to the next, and yylloc is refreshed each time a token leaves Scan.
 */
using System;
using System.Text.RegularExpressions;

using QUT.Gppg;

namespace Quaneno.QCode.Parser.Lexer { 
public sealed partial class Scanner: ScanBase
{
  /// <summary>
  /// Returns one token code per call. Actions that break or continue restart the matching loop, so
  /// skipped text never reaches the caller. The finally block runs only when Scan returns, so
  /// yylloc describes the token being returned rather than text skipped along the way.
  /// </summary>
  private int Scan ()
  {
    try
    {
      // yyNext holds the candidate next state: -1 means the current state has no transition, and
      // any value of 0 or less ends the extension loop.
      int yyNext;
      // Set when the walk leaves an accepting state for a non-accepting one, so a longer attempt
      // that fails can fall back to the last accepted match.
      bool yyAnchored;

      for (;;)
        {
// Anchor at BOL: Set the state to beginning if possible else back up 
	  state = (cCol == 0 ? anchorState[currentScOrd] : currentStart);
	  // When the start state has no move on the current character, GetCode consumes that character
	  // and the loop starts again, so unmatched input is dropped without a token.
	  if ((yyNext = NextState()) == -1)
	    GetCode();
	  else
	    {
	      // MarkToken fixes where the token begins before any characters are taken, so yytext and
	      // the location span start here.
	      MarkToken();
	      state = yyNext;
	      GetCode();
	      yyAnchored = false;
	      // Keeps taking characters while a transition exists, which gives the longest possible
	      // match.
	      while ((yyNext = NextState()) > 0)
		{
		  // States numbered up to maxAccept accept. Leaving that range saves the last good end, so
		  // a run that accepts after three characters and then fails at the sixth can return to
		  // the three-character match.
		  if(state <= maxAccept && yyNext > maxAccept)
		    {
		      SaveStateAndPos(ref ctx);
		      yyAnchored = true;
		    }
		  state = yyNext;
		  GetCode();
		}
	      // Backs up to the saved accepting state and position when the extension ended outside
	      // the accepting range.
	      if (state > maxAccept && yyAnchored)
		RestoreStateAndPos(ref ctx);
	      // A run that ended non-accepting with nothing saved gets no action, and the outer loop
	      // tries again from the current position.
	      if (state <= maxAccept)
		{
		  // MarkEnd fixes the token end so yytext covers exactly the match chosen above.
		  MarkEnd();
		  switch(state)
		    {
 case 0:
   // For the start conditions listed here eofFlag is set. This makes the finally block skip the
   // yylloc update and clear the flag for the next call.
   if((currentStart == 942) || 
      (currentStart == 1251) || 
      (currentStart == 1257) || 
      (currentStart == 1258) || 
      (currentStart == 1271) || 
      (currentStart == 1276) || 
      (currentStart == 1293) || 
      (currentStart == 1294) || 
      (currentStart == 1296) || 
      (currentStart == 1300) || 
      (currentStart == 1301) || 
      (currentStart == 1303) || 
      (currentStart == 1335) || 
      (currentStart == 1342) || 
      (currentStart == 1355) || 
      (currentStart == 1356) || 
      (currentStart == 1357) || 
      (currentStart == 1358) || 
      (currentStart == 1359) || 
      (currentStart == 1361) || 
      (currentStart == 1362) || 
      (currentStart == 1368) || 
      (currentStart == 1418) || 
      (currentStart == 1426)
     )
     { eofFlag = true; }
   // EOF is returned only when yywrap reports no further input; otherwise the loop carries on
   // scanning.
   if(yywrap())
     { return (int)Tokens.EOF; }
   break;
 // These matches are dropped: break leaves the switch and the outer loop scans the next token.
 case 1: case 2: case 3: case 393: case 400: case 406: case 408: case 409:
 case 415: case 843: case 854:
   break;
 // The comment always goes to HandleComment. It reaches the parser as COMMENT only where
 // CommentSupports accepts the current start condition; otherwise break discards it.
 case 4:
{ HandleComment(); if (CommentSupports(YY_START)) {return (int)Tokens.COMMENT;}
}
  break;
 // Each section header returns its token kind through DoSectionToken, together with a second value
 // for that section. Several different headers pass the same second value.
 case 5: case 122: case 517:
   return DoSectionToken(Tokens.QfidSectionName, QFID_SECTION);
 case 6: case 125: case 520:
   return DoSectionToken(Tokens.QIOSectionName, QIO_SECTION);
 case 7: case 131: case 526:
   return DoSectionToken(Tokens.QioCustomSectionName, NULL_SECTION);
 case 8: case 139: case 534:
   return DoSectionToken(Tokens.WaveMarkSectionName, 9);
 case 9: case 146: case 541:
   return DoSectionToken(Tokens.PWMIOSectionName, PWMIO_SECTION);
 case 10: case 151: case 546:
   return DoSectionToken(Tokens.PWMMarkSectionName, 9);
 case 11: case 154: case 549:
   return DoSectionToken(Tokens.PathSectionName, PATH_SECTION);
 case 12: case 158: case 553:
   return DoSectionToken(Tokens.VrSectionName, VR_SECTION);
 case 13: case 562:
   return DoSectionToken(Tokens.VoiceFileSectionName, VOICE_FILE_SECTION);
 case 14: case 168: case 569:
   return DoSectionToken(Tokens.VariableSectionName, VARIABLE_SECTION);
 case 15: case 175: case 576:
   return DoSectionToken(Tokens.VariableExternSectionName, VARIABLE_SECTION);
 case 16: case 188: case 589:
   return DoSectionToken(Tokens.Background3SectionName, GENERIC_PATH_SECTION);
 case 17: case 189: case 590:
   return DoSectionToken(Tokens.Background2SectionName, GENERIC_PATH_SECTION);
 case 18: case 190: case 591:
   return DoSectionToken(Tokens.Background1SectionName, GENERIC_PATH_SECTION);
 case 19: case 200: case 601:
   return DoSectionToken(Tokens.SymbolSectionName, SYMBOL_SECTION);
 case 20: case 202: case 604:
   return DoSectionToken(Tokens.SPISectionName, SPI_SECTION);
 case 21: case 610:
   return DoSectionToken(Tokens.Spi_FlashSectionName, SPI_FLASH_SECTION);
 case 22: case 211: case 619:
   return DoSectionToken(Tokens.SubroutineSectionName, GENERIC_PATH_SECTION);
 case 23: case 218: case 626:
   return DoSectionToken(Tokens.SentenceSectionName, GENERIC_PATH_SECTION);
 case 24: case 232: case 640:
   return DoSectionToken(Tokens.StorageVariableSectionName, STORAGE_VARIABLE_SECTION);
 case 25: case 238: case 646:
   return DoSectionToken(Tokens.RecordSectionName, RECORD_SECTION);
 case 26: case 249: case 657:
   return DoSectionToken(Tokens.MusicFileSectionName, MUSIC_FILE_SECTION);
 case 27: case 255: case 663:
   return DoSectionToken(Tokens.MemorySectionName, MEMORY_SECTION);
 case 28: case 268: case 676:
   return DoSectionToken(Tokens.MelodyDatabaseSectionName, MELODY_DATABASE_SECTION);
 case 29: case 272: case 680:
   return DoSectionToken(Tokens.MelodyMarkSectionName, 9);
 case 30: case 276: case 684:
   return DoSectionToken(Tokens.MacroSectionName, GENERIC_PATH_SECTION);
 case 31: case 288: case 696:
   return DoSectionToken(Tokens.EnvelopeFileSectionName, 3);
 case 32: case 297: case 705:
   return DoSectionToken(Tokens.LEDStripSectionName, LED_STRIP_SECTION);
 case 33: case 299: case 707:
   return DoSectionToken(Tokens.LEDStringSectionName, LED_STRING_SECTION);
 case 34: case 305: case 713:
   return DoSectionToken(Tokens.NoteOnSectionName, GENERIC_PATH_SECTION);
 case 35: case 312: case 720:
   return DoSectionToken(Tokens.OptionSectionName, OPTION_SECTION);
 case 36: case 732:
   return DoSectionToken(Tokens.OutputStateSectionName, OUTPUT_STATE_SECTION);
 case 37: case 740:
   return DoSectionToken(Tokens.OutputStateSectionName, OUTPUT_STATE_SECTION);
 case 38: case 741:
   return DoSectionToken(Tokens.OutputStateSectionName, OUTPUT_STATE_SECTION);
 case 39: case 742:
   return DoSectionToken(Tokens.OutputStateSectionName, OUTPUT_STATE_SECTION);
 case 40: case 743:
   return DoSectionToken(Tokens.OutputStateSectionName, OUTPUT_STATE_SECTION);
 case 41: case 322:
   return DoSectionToken(Tokens.IOSectionName, IO_SECTION);
 case 42:
   return DoSectionToken(Tokens.IOPinSectionName, IOPIN_SECTION);
 case 43:
   return DoSectionToken(Tokens.IOExpanderSectionName, IOEXPANDER_SECTION);
 case 44: case 324: case 748:
   return DoSectionToken(Tokens.I2CSectionName, 4);
 case 45: case 757:
   return DoSectionToken(Tokens.IRReceiveSectionName, 7);
 case 46: case 770:
   return DoSectionToken(Tokens.InputStateSectionName, 5);
 case 47: case 778:
   return DoSectionToken(Tokens.InputStateSectionName, 5);
 case 48: case 779:
   return DoSectionToken(Tokens.InputStateSectionName, 5);
 case 49: case 780:
   return DoSectionToken(Tokens.InputStateSectionName, 5);
 case 50: case 781:
   return DoSectionToken(Tokens.InputStateSectionName, 5);
 case 51: case 337: case 789:
   return DoSectionToken(Tokens.InstrumentSectionName, 6);
 case 52: case 344: case 796:
   return DoSectionToken(Tokens.InterruptSectionName, GENERIC_PATH_SECTION);
 case 53: case 357: case 809:
   return DoSectionToken(Tokens.TouchKeyFileSectionName, TOUCHKEY_FILE_SECTION);
 case 54: case 361: case 813:
   return DoSectionToken(Tokens.TableSectionName, TABLE_SECTION);
 // c_brace_level is reset before entering C_CODE_SECTION, so brace counting for the new block
 // starts at zero. The C-code actions below rely on it to tell top-level braces from nested ones.
 case 55: case 368: case 820:
   { c_brace_level = 0;
        return DoSectionToken(Tokens.CCodeSectionName, C_CODE_SECTION);
}
 case 56: case 371: case 823:
   return DoSectionToken(Tokens.CoreSectionName, NULL_SECTION);
 case 57: case 375: case 827:
   return DoSectionToken(Tokens.ASMSectionName, NULL_SECTION);
 case 58: case 380: case 832:
   return DoSectionToken(Tokens.ActionSectionName, 1);
 case 59: case 386: case 838:
   return DoSectionToken(Tokens.ActionMarkSectionName, 9);
 case 60: case 390: case 842:
   return DoSectionToken(Tokens.ActionFileSectionName, 2);
 case 61: case 898:
   return '[';
 // The text goes into yylval.sval before the keyword test, so both SWITCH and ID carry the matched
 // spelling.
 case 62: case 445: case 460: case 474: case 491: case 492: case 493: case 899:
 case 900: case 933: case 934: case 935: case 936: case 937: case 938: case 939:
{ yylval.sval = yytext;
           // The match is anchored and ignores case, so only the whole word "switch" becomes
           // SWITCH; a name that merely contains it, for example "MySwitch2", stays ID.
           if(Regex.IsMatch(yytext,"^switch$",RegexOptions.IgnoreCase))
           {
             return (int) Tokens.SWITCH;
           }
		   else return (int) Tokens.ID;
      }
 case 63: case 901:
   return ']';
 case 64: case 65: case 446: case 447: case 461: case 462: case 475: case 476:
 case 902: case 903: case 931:
   return DecimalToken(Tokens.Number);
 // These actions return start-condition constants such as TABLE_STATEMENT directly, so the parser
 // receives the constant's integer value as the token code.
 case 66: case 904:
   return TABLE_STATEMENT;
 case 67: case 448: case 463: case 477: case 905:
   return MATRIX_STATEMENT;
 // '=' picks the start condition for the value that follows. Mode and matrix statements go to
 // their own expression states; otherwise currentSectionState decides between file-path and
 // variable expressions.
 case 68:
{
  if(YY_START == IOPUT_MODE_STATEMENT)
    {
      BEGIN(IOPUT_MODE_EXPRESSION);
    }
  else if(YY_START == MATRIX_STATEMENT)
    {
      BEGIN(MATRIX_EXPRESSION);
    }
    else
      switch(currentSectionState)
        {
          // For the section values listed here the right-hand side is scanned as a file path, and
          // every other section falls to VARIABLE_EXPRESSION. For example, currentSectionState 6
          // leads to FILE_PATH_EXPRESSION and 20 leads to VARIABLE_EXPRESSION.
          case 1:
          case 2:
          case 3:
          case 6:
          case 12:
          case 13:
          case 14:
          case 22:
          case 23:
          case 29:
          case 30:
            {
              BEGIN(FILE_PATH_EXPRESSION);
              break;
            }
          default:
            {
             BEGIN(VARIABLE_EXPRESSION);
             break;
           }
        }
    
  // Every branch still returns '=', so the parser sees the same token whatever start condition was
  // chosen.
  return '=';
}
 case 69: case 907:
   return I2C_STATEMENT;
 case 70: case 908:
   return FILE_PATH_ARGS_EXPRESSION;
 case 71: case 909:
   return VARIABLE_STATEMENT;
 case 72: case 910:
   return '^';
 case 73: case 911:
   return '{';
 case 74: case 912:
   return '}';
 case 75: case 913:
   return IOPUT_MODE_EXPRESSION;
 case 76: case 914:
   return RECORD_SECTION;
 case 77: case 915:
   return IOPUT_MODE_STATEMENT;
 case 78: case 916:
   return '|';
 case 79: case 917:
   return '?';
 case 80: case 918:
   return '>';
 case 81: case 919:
   return '<';
 case 82: case 920:
   return ERROR_VARIABLE_STATEMENT;
 case 83: case 921:
   return FILE_PATH_EXPRESSION;
 case 84: case 922:
   return (int)Tokens.C_BRACE_LEFT;
 case 85: case 923:
   return (int)Tokens.OP_ADD;
 case 86: case 924:
   return (int)Tokens.OP_SUB;
 case 87: case 925:
   return (int)Tokens.C_BRACE_RIGHT;
 case 88: case 926:
   yylval.sval = yytext; return (int)Tokens.ID;
 case 89: case 927:
   return (int)Tokens.GE_OP;
 case 90: case 928:
   return (int)Tokens.LE_OP;
 case 91: case 451: case 465: case 479: case 929:
   return (int)Tokens.BREAK_LINE;
 case 92: case 454: case 468: case 482:
   yylval.sval = yytext; return (int)Tokens.ID;
 case 93: case 455: case 469: case 483: case 930:
   yylval.sval = yytext; return (int)Tokens.ID;
 case 94:
   return FloatToken(Tokens.Number);
 // ParseHexaDec converts the hex text, which is widened to double, and the Number keeps the
 // original spelling next to the value. The result is returned as VARIABLE_TOKEN rather than
 // Number.
 case 95: case 457: case 471: case 485:
{ yylval.number = new Quaneno.CodeDom.Number((double)(ParseHexaDec(yytext)),yytext);
                                 return (int)Tokens.VARIABLE_TOKEN;
    }
 case 96: case 458: case 472: case 486:
   yylval.sval = yytext; return (int)Tokens.ID;
 case 97: case 459: case 473: case 487: case 932:
   yylval.sval = yytext; return (int)Tokens.ID;
 // Text that fits no other rule in this context goes out as INVALID_SYMBOL with its text, leaving
 // the report to the parser.
 case 98:
   {yylval.sval = yytext; return (int)Tokens.INVALID_SYMBOL;
}
 // An unrecognised name inside a section is reported here instead of being returned, with an error
 // code that depends on the section. For example, currentSectionState 22 gives
 // ERROR_INVALID_LABEL_NAME, 20 gives ERROR_INVALID_VARIABLE_NAME, and 13 falls to
 // ERROR_OPTION_NAME_UNKNOWN.
 case 99: case 101: case 102: case 103: case 104: case 105: case 106: case 107:
 case 108: case 109: case 110: case 111: case 112: case 113: case 114: case 115:
 case 116: case 117: case 118: case 119: case 120: case 121: case 123: case 124:
 case 126: case 127: case 128: case 129: case 130: case 132: case 133: case 134:
 case 135: case 136: case 137: case 138: case 140: case 141: case 142: case 143:
 case 144: case 145: case 147: case 148: case 149: case 150: case 152: case 153:
 case 155: case 156: case 157: case 159: case 160: case 161: case 162: case 163:
 case 164: case 165: case 166: case 167: case 169: case 170: case 171: case 172:
 case 173: case 174: case 176: case 177: case 178: case 179: case 180: case 181:
 case 182: case 183: case 184: case 185: case 186: case 187: case 191: case 192:
 case 193: case 194: case 195: case 196: case 197: case 198: case 199: case 201:
 case 203: case 204: case 205: case 206: case 207: case 208: case 209: case 210:
 case 212: case 213: case 214: case 215: case 216: case 217: case 219: case 220:
 case 221: case 222: case 223: case 224: case 225: case 226: case 227: case 228:
 case 229: case 230: case 231: case 233: case 234: case 235: case 236: case 237:
 case 239: case 240: case 241: case 242: case 243: case 244: case 245: case 246:
 case 247: case 248: case 250: case 251: case 252: case 253: case 254: case 256:
 case 257: case 258: case 259: case 260: case 261: case 262: case 263: case 264:
 case 265: case 266: case 267: case 269: case 270: case 271: case 273: case 274:
 case 275: case 277: case 278: case 279: case 280: case 281: case 282: case 283:
 case 284: case 285: case 286: case 287: case 289: case 290: case 291: case 292:
 case 293: case 294: case 295: case 296: case 298: case 300: case 301: case 302:
 case 303: case 304: case 306: case 307: case 308: case 309: case 310: case 311:
 case 313: case 314: case 315: case 316: case 317: case 318: case 319: case 320:
 case 321: case 323: case 325: case 326: case 327: case 328: case 329: case 330:
 case 331: case 332: case 333: case 334: case 335: case 336: case 338: case 339:
 case 340: case 341: case 342: case 343: case 345: case 346: case 347: case 348:
 case 349: case 350: case 351: case 352: case 353: case 354: case 355: case 356:
 case 358: case 359: case 360: case 362: case 363: case 364: case 365: case 366:
 case 367: case 369: case 370: case 372: case 373: case 374: case 376: case 377:
 case 378: case 379: case 381: case 382: case 383: case 384: case 385: case 387:
 case 388: case 389: case 440: case 441: case 442: case 443:
{
           ParserErrorCodes code;
	       switch(currentSectionState)
	       {
             case 2:
             case 22:
	         {
	           code = ParserErrorCodes.ERROR_INVALID_LABEL_NAME;
	           break;
	         }
	       case 20:
	         {
	           code = ParserErrorCodes.ERROR_INVALID_VARIABLE_NAME;
	           break;
	         }
	       default:
	         {
	           code = ParserErrorCodes.ERROR_OPTION_NAME_UNKNOWN;
	           break;
	         }
	      }
      // TokenSpan gives the error the span of the offending text, whose end MarkEnd has already
      // fixed.
      Error(code, TokenSpan());
          
      // Switching to ERROR_VARIABLE_STATEMENT makes the rest of the bad statement scan under that
      // start condition's rules. No token is returned, so the loop moves straight on.
      BEGIN(ERROR_VARIABLE_STATEMENT);
      }
  break;
 // In IOPIN_SECTION a few whole-word names, matched without regard to case, act as keywords. Every
 // other name, and every name in other sections, becomes VARIABLE_NAME and starts
 // VARIABLE_STATEMENT.
 case 100: case 425: case 426: case 427: case 428: case 429: case 431: case 432:
 case 433: case 434: case 435: case 436: case 437: case 438: case 439:
{
	  yylval.sval = yytext;
	  if(currentSectionState == IOPIN_SECTION)
	  {
	    // Use_GND returns INPUT_PIN without calling BEGIN, so the start condition stays as it was,
	    // unlike the three keywords below.
	    if(Regex.IsMatch(yytext,"^Use_GND$",RegexOptions.IgnoreCase))
	    {
	      return (int) Tokens.INPUT_PIN; 
	 }
	 
	   // Input_Mode and Output_Mode both enter IOPUT_MODE_STATEMENT, where a following '=' moves
	   // on to IOPUT_MODE_EXPRESSION.
	   if(Regex.IsMatch(yytext,"^Input_Mode$",RegexOptions.IgnoreCase))
	    {
	   BEGIN(IOPUT_MODE_STATEMENT);
	 
	      return (int) Tokens.INPUT_PIN_MODE ;
	 }
	   if(Regex.IsMatch(yytext,"^Output_Mode$",RegexOptions.IgnoreCase))
	       {
	      BEGIN(IOPUT_MODE_STATEMENT);
	         return (int) Tokens.OUTPUT_PIN_MODE ;
	   }
	  // Matrix enters MATRIX_STATEMENT, where a following '=' leads to MATRIX_EXPRESSION.
	  if(Regex.IsMatch(yytext,"^Matrix$",RegexOptions.IgnoreCase))
	       {
	      BEGIN(MATRIX_STATEMENT);
	   return (int) Tokens.MATRIX_NAME;
	 }
	  }
	 BEGIN(VARIABLE_STATEMENT); return (int) Tokens.VARIABLE_NAME;}
 case 391:
{
      yylval.sval = yytext;
	  BEGIN(VARIABLE_STATEMENT); return (int) Tokens.VARIABLE_NAME; 
}
 // TrimEnd strips trailing colons, spaces and tabs in any mix, so "Start : " becomes "Start".
 // Scanning then continues in I2C_STATEMENT.
 case 392:
{
	  BEGIN(I2C_STATEMENT);
	  yylval.sval = yytext.TrimEnd(new char[]{':',' ','\t'});
	   return (int)Tokens.LABEL;
}
 // The same text becomes INCLUDE_PATH or ID depending on the start condition. In any start
 // condition other than the two listed, nothing is returned and break drops the text.
 case 394: case 397:
{
		yylval.sval = yytext;
      switch(YY_START)
      {
        case 5:
		  return (int)Tokens.INCLUDE_PATH;
        case 16:
         return (int)Tokens.ID;
      }
}
  break;
 // Trim strips slashes, spaces and tabs from both ends, so "// note /" gives "note". Characters
 // between the first and last kept ones are left as they are.
 case 395:
{
		yylval.sval = yytext.Trim(new char[]{'/',' ','\t'});
		return (int) Tokens.START_COMMENT;
}
 // The current start condition decides which statement state follows the label. In any start
 // condition not listed, the state is left unchanged, and LABEL is returned in every case.
 case 396: case 412:
{
	  switch(YY_START)
         {
            case 21:
             BEGIN(TABLE_STATEMENT);
              break;
           case 17:
           case 54:
             BEGIN(PATH_STATEMENT);
              break;
           case 24:
             BEGIN(GENERIC_PATH_STATEMENT);
              break;
         }

	  yylval.sval = yytext.TrimEnd(new char[]{':',' ','\t'});
	  return (int)Tokens.LABEL;
}
 case 398:
{
	  yylval.sval = yytext;
	  BEGIN(VARIABLE_STATEMENT); return (int) Tokens.VARIABLE_NAME; 
}
 case 399:
{
	  BEGIN(IR_RECEIVE_STATEMENT);
	  yylval.sval = yytext.TrimEnd(new char[]{':',' ','\t'});
	   return (int)Tokens.LABEL;
}
 // Label receives the text and writes the value for yylval.sval itself; its return value is used
 // as the token code.
 case 401:
{
	 BEGIN(MARK_STATE_STATEMENT);
	 return Label(yytext,out yylval.sval);
}
 // TrimYYText runs before yytext is read, so yylval.sval holds the trimmed text.
 case 402: case 488: case 489: case 490:
{
      TrimYYText();
      yylval.sval = yytext;
      return (int) Tokens.QUOTED_STRING;
}
 case 403:
{
      yylval.sval = yytext;
	  BEGIN(VARIABLE_STATEMENT); return (int) Tokens.VARIABLE_NAME; 
}
 case 404:
{
     yylval.sval = yytext;
	 BEGIN(VARIABLE_STATEMENT); return (int) Tokens.VARIABLE_NAME; 
}
 case 405: case 867:
 return DecimalToken(Tokens.Number);
 case 407: case 413:
 return MATRIX_STATEMENT;
 // A path label switches to PATH_STATEMENT and is returned as PATH_LABEL rather than LABEL, with
 // its trailing colon and blanks removed.
 case 410:
{
	  BEGIN(PATH_STATEMENT);
	  yylval.sval = yytext.TrimEnd(new char[]{':',' ','\t'});
	  return (int) Tokens.PATH_LABEL;
}
 case 411:
{
	 BEGIN(PATH_STATEMENT);
	 yylval.sval = yytext.TrimEnd(new char[]{':',' ','\t'});
	  return (int)Tokens.LABEL;
}
 case 414:
{
   BEGIN(SPI_STATEMENT);
	  yylval.sval = yytext.TrimEnd(new char[]{':',' ','\t'});
	  return (int)Tokens.LABEL;
}
 case 416: case 417: case 418: case 419: case 420: case 421: case 424:
{
	  Console.WriteLine(111);
	  yylval.sval = yytext;
	  return (int) Tokens.ID;
}
 case 422: case 423:
{
	  yylval.sval = yytext;
	  return (int) Tokens.TIME_STRING;
}
 case 430:
{
	  BEGIN(VARIABLE_STATEMENT);
	  yylval.sval = yytext;
	  return (int) Tokens.VARIABLE_NAME; 
}
 case 444:
{
	  BEGIN(VARIABLE_STATEMENT);
	  yylval.sval = yytext;
	  return (int) Tokens.VARIABLE_NAME; 
}
 case 449: case 906:
   return '=';
 case 450: case 452: case 453: case 456:
{
	  yylval.sval = yytext;
	  return (int) Tokens.ID;
}
 case 464: case 466: case 467: case 470:
{
	  yylval.sval = yytext;
	  return (int) Tokens.ID;
}
 case 478: case 480: case 481: case 484:
{
	  yylval.sval = yytext;
	  return (int) Tokens.ID;
}
 case 494:
{
	  yylval.sval = yytext;
	  return (int) Tokens.ID;
}
 case 495: case 496: case 497: case 498: case 499: case 500: case 501: case 502:
 case 503: case 504: case 505: case 506: case 507: case 508: case 509: case 510:
 case 511: case 512: case 513: case 514: case 515: case 516: case 518: case 519:
 case 521: case 522: case 523: case 524: case 525: case 527: case 528: case 529:
 case 530: case 531: case 532: case 533: case 535: case 536: case 537: case 538:
 case 539: case 540: case 542: case 543: case 544: case 545: case 547: case 548:
 case 550: case 551: case 552: case 554: case 555: case 556: case 557: case 558:
 case 559: case 560: case 561: case 563: case 564: case 565: case 566: case 567:
 case 568: case 570: case 571: case 572: case 573: case 574: case 575: case 577:
 case 578: case 579: case 580: case 581: case 582: case 583: case 584: case 585:
 case 586: case 587: case 588: case 592: case 593: case 594: case 595: case 596:
 case 597: case 598: case 599: case 600: case 602: case 603: case 605: case 606:
 case 607: case 608: case 609: case 611: case 612: case 613: case 614: case 615:
 case 616: case 617: case 618: case 620: case 621: case 622: case 623: case 624:
 case 625: case 627: case 628: case 629: case 630: case 631: case 632: case 633:
 case 634: case 635: case 636: case 637: case 638: case 639: case 641: case 642:
 case 643: case 644: case 645: case 647: case 648: case 649: case 650: case 651:
 case 652: case 653: case 654: case 655: case 656: case 658: case 659: case 660:
 case 661: case 662: case 664: case 665: case 666: case 667: case 668: case 669:
 case 670: case 671: case 672: case 673: case 674: case 675: case 677: case 678:
 case 679: case 681: case 682: case 683: case 685: case 686: case 687: case 688:
 case 689: case 690: case 691: case 692: case 693: case 694: case 695: case 697:
 case 698: case 699: case 700: case 701: case 702: case 703: case 704: case 706:
 case 708: case 709: case 710: case 711: case 712: case 714: case 715: case 716:
 case 717: case 718: case 719: case 721: case 722: case 723: case 724: case 725:
 case 726: case 727: case 728: case 729: case 730: case 731: case 733: case 734:
 case 735: case 736: case 737: case 738: case 739: case 744: case 745: case 746:
 case 747: case 749: case 750: case 751: case 752: case 753: case 754: case 755:
 case 756: case 758: case 759: case 760: case 761: case 762: case 763: case 764:
 case 765: case 766: case 767: case 768: case 769: case 771: case 772: case 773:
 case 774: case 775: case 776: case 777: case 782: case 783: case 784: case 785:
 case 786: case 787: case 788: case 790: case 791: case 792: case 793: case 794:
 case 795: case 797: case 798: case 799: case 800: case 801: case 802: case 803:
 case 804: case 805: case 806: case 807: case 808: case 810: case 811: case 812:
 case 814: case 815: case 816: case 817: case 818: case 819: case 821: case 822:
 case 824: case 825: case 826: case 828: case 829: case 830: case 831: case 833:
 case 834: case 835: case 836: case 837: case 839: case 840: case 841:
{
	  TrimYYText();
	  yylval.sval = yytext;
	  return (int) Tokens.QUOTED_STRING;
}
 // Table labels keep their full matched text, unlike the labels above, which lose their trailing
 // colon and blanks.
 case 844: case 849:
{
      yylval.sval = yytext;
	  return (int) Tokens.TABLE_LABEL;
}
 case 845:
   return TABLE_STATEMENT;
 // yyless hands the last matched character back to the input, so the token holds all but its final
 // character, and that character is scanned again as the start of the next token. A five-character
 // match yields a four-character STORAGE_VARIABLE.
 case 846:
{
      yyless(yytext.Length-1);
      yylval.sval = yytext;
	  return (int) Tokens.STORAGE_VARIABLE;
}
 // Same give-back as above, and then trailing blanks are removed from the name. The option value
 // that follows is scanned in QFID_SECTION_OPTION_VALUE, whose action switches back to
 // QFID_SECTION.
 case 847:
{
      yyless(yytext.Length-1);
      yylval.sval = yytext.TrimEnd(new char[]{' ','\t'});
	  BEGIN(QFID_SECTION_OPTION_VALUE);
	  return (int)Tokens.QFID_SECTION_OPTION_NAME;
}
 // Sentence bank labels lose their trailing colon and blanks like other labels, but the start
 // condition is left unchanged.
 case 848:
{
      yylval.sval = yytext.TrimEnd(new char[]{':',' ','\t'});
      return (int) Tokens.SENTENCE_BANK_LABEL; 
}
 case 850: case 851: case 940: case 941:
{
	  yylval.sval = yytext;
	  return (int) Tokens.ID;
}
 // Returns to the start condition stored for the current section without producing a token, so the
 // next match uses that section's rules.
 case 852:
     { BEGIN(currentSectionState); }
  break;
 case 853:
{
      TrimYYText();
      yylval.sval = yytext;
      return (int) Tokens.STAMENT_LABEL;
}
 // After the quoted path comes its argument list, so the scanner switches to
 // FILE_PATH_ARGS_EXPRESSION once the path is returned.
 case 855:
{
      TrimYYText();
      yylval.sval = yytext;
      BEGIN(FILE_PATH_ARGS_EXPRESSION); return (int) Tokens.QUOTED_STRING;
}
 case 856:
{ BEGIN(currentSectionState); }
  break;
 case 857: case 858:
{
      yylval.sval = yytext;
      return (int) Tokens.ALPHA_ONLY;
}
 // An invalid file argument is reported and skipped; no token is returned and the start condition
 // stays the same.
 case 859:
{ Error(ParserErrorCodes.ERROR_INVALID_FILE_ARGUMENT, TokenSpan());
}
  break;
 case 860: case 862:
{
      yylval.sval = yytext;
      return (int) Tokens.ALPHA_ONLY;
}
 case 861: case 863:
{
      yylval.sval = yytext;
      return (int) Tokens.ALPHA_ONLY;
}
 case 864:
{
        BEGIN(currentSectionState);
}
  break;
 // '[' opens an array only in the two start conditions listed. There it pushes an array state,
 // which the ']' action pops to get back to the statement; elsewhere '[' is returned without a
 // push.
 case 865:
{
   switch(YY_START)       
      {
      case 44:
     yy_push_state(IO_MODE_ARRAY_EXPRESSION);
    break;
      case 48:
     yy_push_state(ARRAY_EXPRESSION);
     break;
      }
      return '[';
}
 case 866:
{
  BEGIN(currentSectionState);
}
  break;
 // The single matched character is returned as its own token code.
 case 868:
{ return yytext[0]; }
 case 869:
{
  yylval.number = new Quaneno.CodeDom.Number((double)(ParseHexaDec(yytext)),yytext);
    return (int)Tokens.VARIABLE_TOKEN;
}
 // Pushes TABLE_EXPRESSION so the table body scans under its own rules; the matching '}' action
 // pops it.
 case 870:
{
  yy_push_state(TABLE_EXPRESSION);
 return '{';
}
 case 871:
{
  yylval.sval = yytext;
  return (int) Tokens.ID;
}
 case 872:
{
  yy_pop_state();
  // BEGIN sets TABLE_SECTION after the pop, whatever state the pop restored.
  BEGIN(TABLE_SECTION);
 return '}';
}
 case 873:
{
   return IOPUT_MODE_EXPRESSION;
}
 // Inside a C code section, text is forwarded as C_CODE only between braces. At level zero or
 // below, continue restarts the loop, so the text is dropped and no token is returned.
 case 874: case 875: case 876: case 878:
{
      yylval.sval = yytext;
      if(c_brace_level<=0) continue;
      return (int) Tokens.C_CODE;
}
 // Outside any brace the text becomes an ID, so names at the top of a C code section reach the
 // parser as ordinary identifiers.
 case 877:
{
      yylval.sval = yytext;
      if(c_brace_level>0)
         return (int) Tokens.C_CODE;
      return (int) Tokens.ID;
}
 case 879:
{
      yylval.sval = yytext;
      if(c_brace_level<=0) continue;
      return (int) Tokens.C_CODE;
}
 // A negative level, left by an extra '}', is reset before counting, so the next '{' still counts
 // as the outermost one.
 case 880:
{
      yylval.sval = yytext;
      if( c_brace_level<0)
	   {
	    c_brace_level=0;
	   }
	   c_brace_level++;
	   // Only the outermost '{' is returned as '{'; nested ones go out as C_CODE text. For "{ a{ }
	   // }" the level runs 1, 2, 1, 0 and the tokens are '{', C_CODE, C_CODE, '}'.
	   if(c_brace_level==1)
	     {
      return '{';
	     }
	   return (int) Tokens.C_CODE;
}
 case 881:
{
      yylval.sval = yytext;
      // The level is lowered first, so a brace that brings it to zero or below goes out as '}',
      // and a brace still inside a block goes out as C_CODE.
      c_brace_level--;
      if(c_brace_level>0)
         return (int) Tokens.C_CODE;
      return '}';
}
 // Pushing C_COMMENT_ML makes the comment body scan under its own rules. The opening text itself
 // is forwarded only when inside braces.
 case 882:
{
      yy_push_state(C_COMMENT_ML);
      yylval.sval = yytext;
         if(c_brace_level<=0) continue;
        return (int) Tokens.C_CODE;
}
 case 883:
{
      yylval.sval = yytext;
      if(c_brace_level<=0) continue;
      return (int) Tokens.C_CODE;
}
 // yyless(0) gives the whole match back, so the same characters are scanned again under
 // NULL_SECTION; this step produces no token.
 case 884:
   { yyless(0); BEGIN(NULL_SECTION); }
  break;
 // Text inside the comment is forwarded as C_CODE whatever the brace level, unlike the C text
 // above.
 case 885: case 886: case 887: case 888:
{
        yylval.sval = yytext;
          return (int)Tokens.C_CODE;}
 // The pop returns to the start condition that was active before the comment opened, and the
 // closing text is still forwarded as C_CODE.
 case 889:
{
        yy_pop_state();
        yylval.sval = yytext;
          return (int)Tokens.C_CODE;}
 // Gives the whole match back and then pops, so the same text is matched again under the restored
 // start condition.
 case 890:
{
      yyless(0);
	   yy_pop_state();
	  }
  break;
 case 891: case 892:
{
           yylval.sval = yytext;
           return (int) Tokens.ID;
}
 // Closes an array opened by '[' by popping the pushed state before returning ']'.
 case 893:
{
       yy_pop_state();
      return ']';
}
 case 894:
{
      return I2C_STATEMENT;
}
 case 895:
{
      yylval.sval = yytext; return (int) Tokens.ID;
}
 // The QFID option value is trimmed and returned, and QFID_SECTION is restored for the next option
 // name.
 case 896:
{
      TrimYYText();
      yylval.sval = yytext;
        BEGIN(QFID_SECTION);
      return (int) Tokens.QFID_SECTION_OPTION_VALUE;
}
 case 897:
{
      return '=';
}
 default:
   break;
		    }
		}
	    }
        }
  } finally { if(eofFlag) eofFlag=false; else yylloc=new LexLocation(tokLin,tokCol,tokELin,tokECol); }
}
}
}
