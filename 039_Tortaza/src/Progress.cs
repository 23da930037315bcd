/*
 * Carries progress between two processes as one tag per line: the writing methods print to the
 * console and flush, and ParseProgress reads such output, walks nested groups and reports through
 * IProgressCallback. An estimate block lists named items with weights, and later groups and steps
 * with matching names get a share of their group's range, reported as absolute values inside a
 * root range of 0 to 100. A prompt line makes the writer block on Console.ReadLine until the
 * parser sends the callback's answer through the response stream. On Windows, Instance switches
 * the console to UTF-7 and the parser reads UTF-7 as well; elsewhere the parser reads UTF-8.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Tortaza
{
	/// <summary>
	/// Writes and parses progress information exchanged between processes as XML lines.
	/// </summary>
	public class Progress
	{
		private const string RootTag = "Progress";
		private const string EstimateTag = "Estimate";
		private const string NameTag = "Name";
		private const string WeightTag = "Weight";
		private const string GroupTag = "Group";
		private const string StepTag = "Step";
		private const string ErrorTag = "Error";
		private const string ItemTag = "Item";
		private const string SpanPromptTag = "SpanPrompt";
		private const string DefaultTag = "Default";
		private const string OpenDialogTag = "OpenDialog";

		/// <summary>
		/// Single shared instance, created on the first read of Instance.
		/// </summary>
		private static Progress s_progress = null;

		/// <summary>
		/// Set during ParseProgress once the closing root tag has been seen.
		/// </summary>
		private bool m_finishedSuccessfully;
		/// <summary>
		/// EndProgress writes the closing root tag only if BeginProgress has written the opening
		/// one.
		/// </summary>
		private bool m_startedProgress = false;

		private Progress()
		{
		}

		public static Progress Instance
		{
			get
			{
				if(s_progress == null)
				{
					s_progress = new Progress();
					// The console streams are replaced before any tag is written, so every line
					// goes out in the same encoding that ParseProgress expects on Windows.
					if(WindowsVersion.IsWindows())
					{
						Stream output = Console.OpenStandardOutput();
						Console.SetOut(new StreamWriterEx(output, Encoding.UTF7));
						Stream input = Console.OpenStandardInput();
						Console.SetIn(new StreamReaderEx(input, Encoding.UTF7));
					}
				}
				return s_progress;
			}
		}

		#region Writing
		/// <summary>
		/// Opens the root element, which the parser treats as a group with the range 0 to 100.
		/// </summary>
		public void BeginProgress()
		{
			m_startedProgress = true;
			Console.WriteLine(string.Format("<{0}>", RootTag));
			// Each line is flushed at once, so the reading process sees it without waiting for the
			// buffer to fill.
			Console.Out.Flush();
		}

		public void EndProgress()
		{
			if(m_startedProgress)
			{
				Console.WriteLine(string.Format("</{0}>", RootTag));
				Console.Out.Flush();
			}
		}

		public void BeginEstimate()
		{
			Console.WriteLine(string.Format("<{0}>", EstimateTag));
			Console.Out.Flush();
		}

		/// <summary>
		/// The weight is formatted with the invariant culture so that the parser's int.Parse reads
		/// it back; the parser then adds 1 to it.
		/// </summary>
		public void Estimate(string name, int weight)
		{
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "<{0} {1}=\"{2}\" {3}=\"{4}\" />",
				ItemTag, NameTag, XmlEncoder.EncodeValue(name), WeightTag, weight));
			Console.Out.Flush();
		}

		public void EndEstimate()
		{
			Console.WriteLine(string.Format("</{0}>", EstimateTag));
			Console.Out.Flush();
		}

		/// <summary>
		/// An estimate item with the same name decides how much of the parent's range this group
		/// fills; EndGroup's closing tag is what ends the parser's loop for this group.
		/// </summary>
		public void BeginGroup(string name)
		{
			Console.WriteLine(string.Format("<{0} {1}=\"{2}\">", GroupTag, NameTag, XmlEncoder.EncodeValue(name)));
			Console.Out.Flush();
		}

		public void EndGroup()
		{
			Console.WriteLine(string.Format("</{0}>", GroupTag));
			Console.Out.Flush();
		}

		/// <summary>
		/// The parser credits the previous step's share only when this line arrives, so a step
		/// counts as done once the next one starts.
		/// </summary>
		public void Step(string name)
		{
			Console.WriteLine(string.Format("<{0} {1}=\"{2}\" />", StepTag, NameTag, XmlEncoder.EncodeValue(name)));
			Console.Out.Flush();
		}

		/// <summary>
		/// The parser's pattern allows no '&lt;' between the tags, so a message is matched only
		/// when its encoded form contains none.
		/// </summary>
		public void Error(string errorMessage)
		{
			Console.WriteLine(string.Format("<{0}>{1}</{0}>", ErrorTag, XmlEncoder.EncodeValue(errorMessage)));
			Console.Out.Flush();
		}

		/// <summary>
		/// The bool is printed as "True" or "False", and the parser treats only "True" as a request
		/// for a dialog; the answer is the next input line, or null once input has ended.
		/// </summary>
		public string SpanPrompt(string defaultAnswer, bool openDialog)
		{
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "<{0} {1}=\"{2}\" {3}=\"{4}\" />",
				SpanPromptTag, DefaultTag, XmlEncoder.EncodeValue(defaultAnswer), OpenDialogTag, openDialog));
			Console.Out.Flush();
			Console.Out.Flush();
			return Console.ReadLine();
		}
		#endregion

		#region Parsing
		/// <summary>
		/// Treats the whole stream as the root group spanning 0 to 100. Prompt answers go back
		/// through the response stream, which uses the same encoding as the reader.
		/// </summary>
		public void ParseProgress(Stream encodedProgressStream, Stream encodedResponseStream, Progress.IProgressCallback callback)
		{
			StreamReader progressReader = new StreamReaderEx(encodedProgressStream, WindowsVersion.IsWindows() ? Encoding.UTF7 : Encoding.UTF8);
			StreamWriter responseWriter = new StreamWriterEx(encodedResponseStream, WindowsVersion.IsWindows() ? Encoding.UTF7 : Encoding.UTF8);

			m_finishedSuccessfully = false;
			callback.BeginProgress();
			ParseGroup(progressReader, responseWriter, callback, null, 0, 100);

			// The top-level ParseGroup returns at a top-level group closing tag or at the end of
			// the stream. At end of stream this read gives null, and only a root tag already seen
			// inside the loop marks success.
			string lastLine = progressReader.ReadLine();
			if(lastLine == string.Format("</{0}>", RootTag))
			{
				m_finishedSuccessfully = true;
			}
			callback.EndProgress(m_finishedSuccessfully);
		}

		/// <summary>
		/// Reads lines until this group's closing tag or the end of the stream. currentProgress is
		/// the absolute value where the group starts and groupLength is its share. A nested Group
		/// tag recurses, so the child consumes the closing tag that ends it. The root call passes a
		/// null name, so no BeginGroup or EndGroup is sent for it.
		/// </summary>
		protected void ParseGroup(TextReader progressStream, TextWriter responseStream, Progress.IProgressCallback callback, string groupName, int currentProgress, int groupLength)
		{
			if(groupName != null)
			{
				callback.BeginGroup(groupName);
			}

			// Match is not anchored, so a tag anywhere on a line is found, and each line is tested
			// against every pattern in turn.
			Regex estimateStart = new Regex(string.Format("\\<{0}\\>", EstimateTag));
			Regex groupStart = new Regex(string.Format("\\<{0} {1}=\"(?<name>[^\"]*)\"\\>", GroupTag, NameTag));
			Regex groupEnd = new Regex(string.Format("\\</{0}\\>", GroupTag));
			Regex rootEnd = new Regex(string.Format("\\</{0}\\>", RootTag));
			Regex step = new Regex(string.Format("\\<{0} {1}=\"(?<name>[^\"]*)\" /\\>", StepTag, NameTag));
			Regex error = new Regex(string.Format("\\<{0}\\>(?<errorMessage>[^<]*)\\</{0}\\>", ErrorTag));
			Regex spanPrompt = new Regex(string.Format("\\<{0} {1}=\"(?<defaultAnswer>[^\"]*)\" {2}=\"(?<openDialog>[^\"]*)\" /\\>", SpanPromptTag, DefaultTag, OpenDialogTag));

			string line;
			ArrayList estimates = null;
			int totalWeight = 0;
			int pendingStepWeight = 0;
			// Offsets passed to GetWeightForItem are relative to this origin, which lets shares be
			// clamped to groupLength.
			int groupOrigin = currentProgress;

			while((line = progressStream.ReadLine()) != null)
			{
				if(groupEnd.Match(line).Success)
				{
					break;
				}

				// The root closing tag records success but does not end the loop, so reading
				// continues until the stream ends.
				if(rootEnd.Match(line).Success)
				{
					m_finishedSuccessfully = true;
				}

				Match groupMatch = groupStart.Match(line);
				if(groupMatch.Success)
				{
					string subgroupName = XmlEncoder.DecodeValue(groupMatch.Groups["name"].Value);
					// The share is zero when no estimate block came earlier or the name is not
					// listed; the child then reports no progress of its own, and nothing is added
					// here.
					int subgroupWeight = GetWeightForItem(subgroupName, estimates, totalWeight, currentProgress - groupOrigin, groupLength);
					ParseGroup(progressStream, responseStream, callback, subgroupName, currentProgress, subgroupWeight);
					if(subgroupWeight > 0)
					{
						// Progress moves by the child's full share when the child closes, whatever
						// the child reported inside.
						callback.UpdateProgress(currentProgress + subgroupWeight);
						currentProgress += subgroupWeight;
					}
				}

				Match stepMatch = step.Match(line);
				if(stepMatch.Success)
				{
					// The last step's pending share is dropped when the group ends, and the parent
					// adds the group's whole share instead.
					if(pendingStepWeight > 0)
					{
						callback.UpdateProgress(currentProgress + pendingStepWeight);
						currentProgress += pendingStepWeight;
						pendingStepWeight = 0;
					}
					string stepName = XmlEncoder.DecodeValue(stepMatch.Groups["name"].Value);
					callback.UpdateCurrentStep(stepName);
					int stepWeight = GetWeightForItem(stepName, estimates, totalWeight, currentProgress - groupOrigin, groupLength);
					if(stepWeight > 0)
					{
						pendingStepWeight = stepWeight;
					}
				}

				Match errorMatch = error.Match(line);
				if(errorMatch.Success)
				{
					string errorMessage = XmlEncoder.DecodeValue(errorMatch.Groups["errorMessage"].Value);
					callback.Error(errorMessage);
				}

				Match promptMatch = spanPrompt.Match(line);
				if(promptMatch.Success)
				{
					string defaultAnswer = XmlEncoder.DecodeValue(promptMatch.Groups["defaultAnswer"].Value);
					string openDialog = XmlEncoder.DecodeValue(promptMatch.Groups["openDialog"].Value);
					// openDialog is true only when the attribute is exactly "True".
					string answer = callback.SpanPrompt(defaultAnswer, openDialog == true.ToString(CultureInfo.InvariantCulture));
					// A null answer is sent as an empty line, so the blocked writer always
					// receives a line.
					if(answer == null)
					{
						answer = string.Empty;
					}
					responseStream.WriteLine(answer);
					responseStream.Flush();
				}

				if(estimateStart.Match(line).Success)
				{
					// totalWeight keeps adding across estimate blocks, while estimates is replaced
					// by the newest list.
					estimates = ParseEstimates(progressStream, callback);
					foreach(Progress.NameWeightPair pair in estimates)
					{
						totalWeight += pair.Weight;
					}
				}
			}

			if(groupName != null)
			{
				callback.EndGroup(groupName);
			}
		}

		/// <summary>
		/// Collects items until the closing estimate tag or the end of the stream, passes all names
		/// to SetupEstimates and returns the pairs in stream order.
		/// </summary>
		protected ArrayList ParseEstimates(TextReader progressStream, Progress.IProgressCallback callback)
		{
			Regex item = new Regex(string.Format("\\<{0} {1}=\"(?<name>[^\"]*)\" ?({2}=\"(?<weight>[^\"]*)\")?\\ />", ItemTag, NameTag, WeightTag));
			Regex estimateEnd = new Regex(string.Format("\\</{0}\\>", EstimateTag));
			ArrayList names = new ArrayList();
			ArrayList estimates = new ArrayList();
			string line;

			while((line = progressStream.ReadLine()) != null)
			{
				if(estimateEnd.Match(line).Success)
				{
					break;
				}

				Match itemMatch = item.Match(line);
				if(itemMatch.Success)
				{
					// The weight is one more than the written value: Weight="4" gives 5, and a
					// missing, overflowing or unparsable value gives 1.
					int weight = 1;
					Group weightGroup = itemMatch.Groups["weight"];
					if(weightGroup != null && weightGroup.Value != string.Empty)
					{
						try
						{
							weight += int.Parse(weightGroup.Value, CultureInfo.InvariantCulture);
						}
						catch(OverflowException)
						{
						}
						catch(FormatException)
						{
						}
					}
					string name = XmlEncoder.DecodeValue(itemMatch.Groups["name"].Value);
					estimates.Add(new Progress.NameWeightPair(name, weight));
					names.Add(name);
				}
			}

			callback.SetupEstimates((string[])names.ToArray(typeof(string)));
			return estimates;
		}

		/// <summary>
		/// Converts an item's weight into a truncated share of groupLength. For example, weights 5
		/// and 3 (total 8) in a range of 100 give 62 and 37. Here currentProgress is the offset
		/// inside the group, and the share is clamped so that the offset plus the share stays
		/// within groupLength. The matched pair is removed, so a repeated name matches its next
		/// listing. The result is 0 when there are no estimates, the total or the range is zero, or
		/// the name is not found.
		/// </summary>
		protected int GetWeightForItem(string subgroupName, ArrayList estimates, int totalWeight, int currentProgress, int groupLength)
		{
			int weight = 0;
			if(totalWeight > 0 && groupLength > 0 && estimates != null)
			{
				Progress.NameWeightPair found = null;
				foreach(Progress.NameWeightPair pair in estimates)
				{
					if(pair.Name == subgroupName)
					{
						found = pair;
						break;
					}
				}

				if(found != null)
				{
					double share = found.Weight;
					share /= totalWeight;
					share *= groupLength;
					weight = (int)share;
					if(currentProgress + weight > groupLength)
					{
						weight = groupLength - currentProgress;
					}
					estimates.Remove(found);
				}
			}
			return weight;
		}
		#endregion

		#region Nested types
		/// <summary>
		/// Holds the name and the parsed weight of one estimate item; neither can change after
		/// construction.
		/// </summary>
		protected class NameWeightPair
		{
			private string m_name;
			private int m_weight;

			public NameWeightPair(string name, int weight)
			{
				m_name = name;
				m_weight = weight;
			}

			public string Name
			{
				get { return m_name; }
			}

			public int Weight
			{
				get { return m_weight; }
			}
		}

		/// <summary>
		/// Delegate types with the same signatures as the IProgressCallback methods.
		/// </summary>
		public delegate void BeginGroupDelegate(string groupName);
		public delegate void BeginProgressDelegate();
		public delegate void EndGroupDelegate(string groupName);
		public delegate void EndProgressDelegate(bool success);
		public delegate void ErrorMessage(string stepName);
		public delegate void SetupEstimatesDelegate(string[] estimates);
		public delegate string SpanPromptDelegate(string defaultAnswer, bool openDialog);
		public delegate void UpdateCurrentStep(string stepName);
		public delegate void UpdateProgressDelegate(int progress);

		/// <summary>
		/// Receives the parsed events: BeginProgress first and EndProgress last, SetupEstimates for
		/// each estimate block, BeginGroup and EndGroup for each named group, and UpdateProgress
		/// with absolute values. SpanPrompt's return value is written back to the writer.
		/// </summary>
		public interface IProgressCallback
		{
			void BeginProgress();
			void EndProgress(bool success);
			void SetupEstimates(string[] estimates);
			void BeginGroup(string groupName);
			void EndGroup(string groupName);
			void UpdateProgress(int progress);
			void UpdateCurrentStep(string stepName);
			void Error(string errorMessage);
			string SpanPrompt(string defaultAnswer, bool openDialog);
		}
		#endregion
	}
}
