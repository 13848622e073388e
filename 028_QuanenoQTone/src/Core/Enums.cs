/*
 * Declares the shared enumerations for input mode, grid items, column kinds, number radix and menu
 * commands, plus a culture-change handler type. Description attributes from System.ComponentModel
 * carry display labels that can differ from member names, and a few members have none.
 */
using System.ComponentModel;

namespace Quaneno.QTone.Core
{
   /// <summary>
   /// Values are set explicitly, so stored or compared numbers stay stable even if members are
   /// reordered.
   /// </summary>
   public enum ActionModeType
   {
      [Description("Keyboard")]
      Keyboard = 0,
      [Description("Mouse")]
      Mouse = 1,
   }

   /// <summary>
   /// Has no access modifier, so it is internal to the assembly, unlike the public enums here.
   /// </summary>
   enum GuiItemType
   {
      PinColumn = 0,
      ColumnToPinTypComparison = 1,
      SectionColumn = 2,
      ColumnChangeTarget = 3,
   }

   /// <summary>
   /// Numbers run from 0 to 23 without gaps. O1 to O5 are 7 to 11, and the column change maps use
   /// O1, O2 and O4 as targets.
   /// </summary>
   public enum ColumnType
   {      
      [Description("Step")]
      Step = 0,
      [Description("Sentence")]
      Sentence = 1,
      [Description("Order")]
      Order = 2,
      [Description("Section")]
      Section = 3,
      [Description("Play Speed")]
      PlaySpeed = 4,
      [Description("Tempo")]
      Tempo = 5,
      /// <summary>
      /// The label is shorter than the member name, so code matching on labels must use "Env.
      /// Length" rather than "EnvelopeLength".
      /// </summary>
      [Description("Env. Length")]
      EnvelopeLength = 6,
      [Description("O1")]
      O1 = 7,
      [Description("O2")]
      O2 = 8,
      [Description("O3")]
      O3 = 9,
      [Description("O4")]
      O4 = 10,
      [Description("O5")]
      O5 = 11,      
      [Description("MIDI Tempo")]
      MidiTempo = 12,
      [Description("Play Tempo")]
      PlayTempo = 13,
      [Description("Sec")]
      Sec = 14,
      [Description("Voice File")]
      VoiceFile = 15,
      [Description("Midi File")]
      MidiFile = 16,
      /// <summary>
      /// Labelled "SR", so the label and the member name differ here as well.
      /// </summary>
      [Description("SR")]
      SampleRate = 17,      
      [Description("Factor")]
      Factor = 18,
      [Description("Rom Size")]
      RomSize = 19,
      [Description("Voice Time")]
      VoiceTime = 20,
      [Description("MIDI Time")]
      MidiTime = 21,
      [Description("Mute")]
      Mute = 22,
      [Description("Mute Time")]
      MuteTime = 23,
   };

   /// <summary>
   /// Event handler signature that receives the sender and a CultureInfoEventArgs describing the
   /// culture change.
   /// </summary>
   public delegate void CultureInfoEventHandler(object sender, CultureInfoEventArgs e);

   /// <summary>
   /// Chooses whether numbers are shown in hexadecimal or decimal.
   /// </summary>
   public enum RadixType
   {
      [Description("Hex")]
      Hex = 0,
      [Description("Dec")]
      Dec = 1,
   }      

   /// <summary>
   /// Values run from 0 to 65 without gaps. Several labels repeat: "Add Section" appears on
   /// AddVoice, AddMidi and AddMute, and "Reset" on four members. A label alone therefore cannot
   /// identify a member when mapping back from display text.
   /// </summary>
   public enum MenuItemType
   {

      [Description("New")]
      New = 0,
      [Description("Open ...")]
      Open = 1,
      [Description("Reopen Project")]
      Reopen = 2,
      [Description("Close")]
      Close = 3,

      [Description("Save")]
      Save = 4,
      [Description("Save As...")]
      SaveAs = 5,
      [Description("Export")]
      Export = 6,
      [Description("Exit")]
      Exit = 7,

      [Description("Build")]
      Build = 8,
      [Description("Quick-IO")]
      Quickio = 9,
      [Description("Q-Writer")]
      QWriter = 10,

      [Description("Setting")]
      Setting = 11,
      [Description("History")]
      History = 12,

      [Description("About Q-Tone")]
      About = 13,
      [Description("Check for Updates...")]
      Updates = 14,
      [Description("Language")]
      Language = 15,
      [Description("English")]
      English = 16,
      /// <summary>
      /// The language names are written in their own scripts, so this source file must be saved in
      /// an encoding that keeps these characters.
      /// </summary>
      [Description("繁體中文")]
      TraditionalChinese = 17,
      [Description("简体中文")]
      SimplifiedChinese = 18,
      /// <summary>
      /// Members 19 to 23 have no Description, so a label lookup finds none for them.
      /// </summary>
      AddVoiceFile = 19,
      AddMidiFile = 20,      
      Play = 21,      
      Stop = 22,
      DemoPlay = 23,      
      [Description("Information")]
      Information = 24,
      [Description("Options")]
      Options = 25,
      [Description("Envelope/Patch")]
      Envelope = 26,
      [Description("VoiceSections")]
      Sections = 27,
      [Description("Sentences")]
      Sentences = 28,
      [Description("Sentences (2nd Mode)")]
      Sentences_2nd = 29,
      [Description("Alone/Matrix")]
      Alone_Matrix = 30,            
      /// <summary>
      /// The leading underscore is part of the label text itself, and it appears only on the four
      /// top-level menus.
      /// </summary>
      [Description("_File")]
      File = 31,
      [Description("_Compile")]
      Compile = 32,
      [Description("_Tool")]
      Tool = 33,
      [Description("_Help")]
      Help = 34,
      [Description("Add Section")]
      AddVoice = 35,
      [Description("Remove Section")]
      RemoveVoice = 36,
      [Description("Insert Section")]
      InsertVoice = 37,
      [Description("Add Section")]
      AddMidi = 38,
      [Description("Remove Section")]
      RemoveMidi = 39,
      [Description("Insert Section")]
      InsertMidi = 40,
      [Description("Add Voice")]
      AddVoices = 41,
      [Description("Add MIDI")]
      AddMidis = 42,
      [Description("Add Section")]
      AddMute = 43,
      [Description("Remove Section")]
      RemoveMute = 44,
      [Description("Insert Section")]
      InsertMute = 45,
      [Description("Add Step")]
      AddStep = 46,
      [Description("Remove Step")]
      RemoveStep = 47,
      [Description("Insert Step")]
      InsertStep = 48,
      [Description("Add Sentence")]
      AddSentence = 49,
      [Description("Remove Sentence")]
      RemoveSentence = 50,
      [Description("Insert Sentence")]
      InsertSentence = 51,
      [Description("Import ...")]
      ImportSentence = 52,
      [Description("Export ...")]
      ExportSentence = 53,
      /// <summary>
      /// FormLogo, ChangeOption and ModeSwitch also have no Description attribute.
      /// </summary>
      FormLogo = 54,
      ChangeOption = 55,
      [Description("Import")]
      Tone1EnvelopeImport = 56,
      [Description("Reset")]
      Tone1EnvelopeReset = 57,
      [Description("Default")]
      Tone1EnvelopeDefault = 58,
      [Description("Import")]
      Tone2EnvelopeImport = 59,
      [Description("Reset")]
      Tone2EnvelopeReset = 60,
      [Description("Default")]
      Tone2EnvelopeDefault = 61,
      [Description("Reset")]
      Tone1PatchReset = 62,
      [Description("Reset")]
      Tone2PatchReset = 63,
      ModeSwitch = 64,
      [Description("Optimize")]
      Optimize = 65,
   }
}
