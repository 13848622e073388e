/*
 * Declares the integer token codes used between the QCode scanner and parser, and the struct that
 * carries a symbol's semantic value. Tokens gives each terminal an explicit code, from error at
 * 127 to LE_OP at 258. Its members cover operators, section-name keywords and the scanner's own
 * token names. ValueType bundles text, numbers, CodeDom sections, statements, expressions and
 * their collections in one struct, so every kind of value has a slot in the same object.
 */
using System;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;

#pragma warning disable 219

namespace Quaneno.QCode.Parser{
/// <summary>
/// Every member has an explicit code, and the codes run without gaps from 127 to 258, so a new
/// member would take the next free number, 259.
/// </summary>
public enum Tokens {
  error=127,EOF=128,CloseCurlyBrace=129,CloseParenthesis=130,
  OpenCurlyBrace=131,OpenParenthesis=132,Eol=133,GreaterThan=134,GreaterThanOrEqual=135,
  LessThan=136,LessThanOrEqual=137,NotEqual=138,Label=139,LineComment=140,
  Identifier=141,Range=142,Register=143,RegisterBit=144,Decrement=145,
  Increment=146,ShiftLeft=147,ShiftRight=148,Number=149,ActionFileSectionName=150,
  ActionMarkSectionName=151,ActionSectionName=152,ASMSectionName=153,Background1SectionName=154,
  Background2SectionName=155,Background3SectionName=156,CCodeSectionName=157,CoreSectionName=158,
  EnvelopeFileSectionName=159,MemorySectionName=160,I2CSectionName=161,InputStateSectionName=162,InstrumentSectionName=163,
  InterruptSectionName=164,IOSectionName=165,IOExpanderSectionName=166,IOPinSectionName=167,IRReceiveSectionName=168,
  LEDStringSectionName=169,LEDStripSectionName=170,MacroSectionName=171,MelodyDatabaseSectionName=172,MelodyMarkSectionName=173,
  MusicFileSectionName=174,NoteOnSectionName=175,OptionSectionName=176,OutputStateSectionName=177,PathSectionName=178,
  PWMIOSectionName=179,PWMMarkSectionName=180,QfidSectionName=181,QioCustomSectionName=182,QIOSectionName=183,
  RecordSectionName=184,SentenceSectionName=185,Spi_FlashSectionName=186,SPISectionName=187,SubroutineSectionName=188,
  StorageVariableSectionName=189,SymbolSectionName=190,TableSectionName=191,TouchKeyFileSectionName=192,VariableExternSectionName=193,
  VariableSectionName=194,VoiceFileSectionName=195,VrSectionName=196,VrFile=197,WaveMarkSectionName=198,
  C_RAW_TEXT=199,FileName=200,FileNameArgs=201,InputStatePath=202,InputStatePathFalling=203,
  InputStatePathRising=204,InvalidPathName=205,IODirect=206,IOInputMode=207,IOInputPullHighR=208,
  IOMatrix=209,IOModeValue=210,IOOutputMode=211,IOPinOptionName=212,IOPinOptionValue=213,
  IOUseGND=214,OutputStateValue=215,Path_Command_Khz=216,Path_Command_Switch=217,Path_Command_TableH=218,
  Path_Command_TableL=219,Path_Command_TableM=220,QfidLabel=221,QfidStatePathFalling=222,QfidStatePathRising=223,
  QfidVariableName=224,QfidVariableValue=225,VariableName=226,VariableValue=227,
  // Token names the scanner returns; they come after the older codes so that those keep their
  // numbers (QCode.y declares the tokens in this order).
  ID=228,SWITCH=229,C_CODE=230,COMMENT=231,START_COMMENT=232,LABEL=233,PATH_LABEL=234,
  TABLE_LABEL=235,STAMENT_LABEL=236,SENTENCE_BANK_LABEL=237,VARIABLE_NAME=238,VARIABLE_TOKEN=239,
  QUOTED_STRING=240,ALPHA_ONLY=241,TIME_STRING=242,INCLUDE_PATH=243,INPUT_PIN=244,INPUT_PIN_MODE=245,
  OUTPUT_PIN_MODE=246,MATRIX_NAME=247,STORAGE_VARIABLE=248,QFID_SECTION_OPTION_NAME=249,
  QFID_SECTION_OPTION_VALUE=250,INVALID_SYMBOL=251,BREAK_LINE=252,C_BRACE_LEFT=253,C_BRACE_RIGHT=254,
  /// <summary>
  /// GE_OP and LE_OP (257, 258) are distinct codes from GreaterThanOrEqual and LessThanOrEqual
  /// (135, 137), so a test against one spelling never matches the other.
  /// </summary>
  OP_ADD=255,OP_SUB=256,GE_OP=257,LE_OP=258};
/// <summary>
/// Being a struct, each copy carries all ten fields; unset numbers default to zero and unset
/// references to null, so a reader must know which field was filled.
/// </summary>
public struct ValueType
       {
         public string		sval;
         public int		dval;
         public float		fval;
         public Quaneno.CodeDom.Number		number;
   public Quaneno.CodeDom.QCode.CodeSection		section;
   public Quaneno.CodeDom.CodeStatement		statement;
   public Quaneno.CodeDom.CodeExpression		expression;
   public Quaneno.CodeDom.QCode.CodeSectionCollection		sections;
   public Quaneno.CodeDom.CodeStatementCollection		statements;
   public Quaneno.CodeDom.CodeExpressionCollection		expressions;
       }
}
