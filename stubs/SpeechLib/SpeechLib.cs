/*
 *	Stand-in for the SAPI 5.1 speech recogniser (the COM library SpeechLib), which exists only on
 *	Windows. It holds only the members that GUI.cs calls. In place of a microphone the context reads
 *	standard input a line at a time: a whole number from 0 to 100 is an audio level, and any other
 *	line is an utterance, matched word by word against the phrases of the active rules.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace SpeechLib
{
	public enum SpeechLoadOption { SLODynamic = 1 }

	public enum SpeechRuleState { SGDSActive = 1 }

	public enum SpeechRecognitionType { SRTStandard = 0 }

	public delegate void _ISpeechRecoContextEvents_RecognitionEventHandler(int StreamNumber, object StreamPosition, SpeechRecognitionType RecognitionType, ISpeechRecoResult Result);

	public delegate void _ISpeechRecoContextEvents_AudioLevelEventHandler(int StreamNumber, object StreamPosition, int AudioLevel);

	public class SpSharedRecoContext
	{
		private SynchronizationContext owner;
		private List<ISpeechRecoGrammar> grammars = new List<ISpeechRecoGrammar>();
		private int position;

		public event _ISpeechRecoContextEvents_RecognitionEventHandler Recognition;
		public event _ISpeechRecoContextEvents_AudioLevelEventHandler AudioLevel;

		public ISpeechRecognizer Recognizer { get; } = new ISpeechRecognizer();

		/*
		 *	Starts hearing standard input. Events are raised on the thread that created the context.
		 */
		public SpSharedRecoContext()
		{
			this.owner = SynchronizationContext.Current ?? new SynchronizationContext();
			Thread reader = new Thread(delegate()
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
				{
					this.Hear(line);
				}
			});
			reader.IsBackground = true;
			reader.Start();
		}

		public ISpeechRecoGrammar CreateGrammar(object GrammarId)
		{
			ISpeechRecoGrammar grammar = new ISpeechRecoGrammar();
			this.grammars.Add(grammar);
			return grammar;
		}

		/*
		 *	Takes a line as if it had been heard, and hands it to the creating thread. As with SAPI's
		 *	COM events, an exception from a handler goes back to the recogniser, which reports it on
		 *	standard error and carries on.
		 */
		public void Hear(string line)
		{
			this.owner.Post(delegate
			{
				try
				{
					this.raise(line);
				}
				catch (Exception exception)
				{
					Console.Error.WriteLine(exception);
				}
			}, null);
		}

		/*
		 *	Raises AudioLevel for a level, or Recognition for the phrase sharing most words with the line
		 */
		private void raise(string line)
		{
			this.position++;
			int level;
			if (int.TryParse(line.Trim(), out level) && level >= 0 && level <= 100)
			{
				if (this.AudioLevel != null)
				{
					this.AudioLevel(1, this.position, level);
				}
				return;
			}

			string[] words = ISpeechPhraseInfo.Words(line);
			XmlElement best = null;
			int bestShared = 0;
			foreach (ISpeechRecoGrammar grammar in this.grammars)
			{
				foreach (XmlElement rule in grammar.ActiveRules)
				{
					foreach (XmlElement phrase in rule.GetElementsByTagName("P"))
					{
						List<string> left = new List<string>(words);
						int shared = 0;
						foreach (string word in ISpeechPhraseInfo.Words(phrase.InnerText))
						{
							if (left.Remove(word))
							{
								shared++;
							}
						}
						if (shared > bestShared)
						{
							best = phrase;
							bestShared = shared;
						}
					}
				}
			}
			if (best != null && this.Recognition != null)
			{
				this.Recognition(1, this.position, SpeechRecognitionType.SRTStandard, new ISpeechRecoResult(new ISpeechPhraseInfo(best, words.Length, bestShared)));
			}
		}
	}

	public class ISpeechRecoGrammar
	{
		private List<XmlElement> rules = new List<XmlElement>();
		internal List<XmlElement> ActiveRules = new List<XmlElement>();

		/*
		 *	Reads the rules of a grammar XML file. They are not heard until their state is set. A
		 *	missing or malformed file throws and keeps the rules loaded before.
		 */
		public void CmdLoadFromFile(string FileName, SpeechLoadOption LoadOption)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(FileName);
			List<XmlElement> rules = new List<XmlElement>();
			foreach (XmlElement rule in document.GetElementsByTagName("RULE"))
			{
				rules.Add(rule);
			}
			this.rules = rules;
			this.ActiveRules = new List<XmlElement>();
		}

		/*
		 *	Rule id 0 stands for every top-level rule, the only id that GUI.cs sets
		 */
		public void CmdSetRuleIdState(int RuleId, SpeechRuleState State)
		{
			if (RuleId == 0 && State == SpeechRuleState.SGDSActive)
			{
				this.ActiveRules = this.rules.FindAll(rule => rule.HasAttribute("TOPLEVEL"));
			}
		}
	}

	public class ISpeechRecognizer
	{
		public bool IsUISupported(string TypeOfUI, ref object ExtraData)
		{
			return TypeOfUI == "MicTraining" || TypeOfUI == "UserTraining";
		}

		public void DisplayUI(int hWndParent, string Title, string TypeOfUI, ref object ExtraData)
		{
			MessageBox.Show("The speech recogniser's " + TypeOfUI + " wizard would run here.", Title);
		}
	}

	public class ISpeechRecoResult
	{
		public ISpeechPhraseInfo PhraseInfo { get; }

		internal ISpeechRecoResult(ISpeechPhraseInfo phraseInfo)
		{
			this.PhraseInfo = phraseInfo;
		}
	}

	public class ISpeechPhraseInfo
	{
		private XmlElement phrase;

		public ISpeechPhraseRule Rule { get; }
		public ISpeechPhraseElements Elements { get; }

		/*
		 *	The confidence is the shared words over the word count of the longer of line and phrase
		 */
		internal ISpeechPhraseInfo(XmlElement phrase, int lineWords, int shared)
		{
			this.phrase = phrase;
			this.Rule = new ISpeechPhraseRule(((XmlElement)phrase.SelectSingleNode("ancestor::RULE")).GetAttribute("NAME"));
			string[] words = Words(phrase.InnerText);
			this.Elements = new ISpeechPhraseElements(words.Length, (float)shared / Math.Max(lineWords, words.Length));
		}

		internal static string[] Words(string text)
		{
			return text.ToLowerInvariant().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		}

		/*
		 *	The phrase's DISP where replacements are used and it has one, else its words
		 */
		public string GetText(int StartElement, int Elements, bool UseReplacements)
		{
			if (UseReplacements && this.phrase.HasAttribute("DISP"))
			{
				return this.phrase.GetAttribute("DISP");
			}
			string[] words = this.phrase.InnerText.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			return String.Join(" ", words, StartElement, Elements < 0 ? words.Length - StartElement : Elements);
		}
	}

	public class ISpeechPhraseRule
	{
		public string Name { get; }

		internal ISpeechPhraseRule(string name)
		{
			this.Name = name;
		}
	}

	public class ISpeechPhraseElements
	{
		private List<ISpeechPhraseElement> elements = new List<ISpeechPhraseElement>();

		internal ISpeechPhraseElements(int count, float confidence)
		{
			for (int i = 0; i < count; i++)
			{
				this.elements.Add(new ISpeechPhraseElement(confidence));
			}
		}

		public ISpeechPhraseElement Item(int Index)
		{
			return this.elements[Index];
		}
	}

	public class ISpeechPhraseElement
	{
		public float EngineConfidence { get; }

		internal ISpeechPhraseElement(float confidence)
		{
			this.EngineConfidence = confidence;
		}
	}
}
