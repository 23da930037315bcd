/*
 * Runs user and neutralizer detection into a new template, stamps it with this assembly's version
 * and can save it to a path.
 */
using System;

using ProgressionDesktopLib;

namespace ProgressionDesktopCore
{
	public class DetectionProcess
	{
		private Template m_detectedTemplate = null;

		public DetectionProcess()
		{}

		public void Detect()
		{
			m_detectedTemplate = new Template();

			UserDetector userDetector = new UserDetector();
			NeutralizerDetector neutralizerDetector = new NeutralizerDetector();

			userDetector.Detect(m_detectedTemplate);
			neutralizerDetector.Detect(m_detectedTemplate);
			m_detectedTemplate.Version = this.GetType().Assembly.GetName().Version;
		}

		/// <summary>
		/// Detect must run first; until then the template is null and this call throws.
		/// </summary>
		public void Save(string pathForResults)
		{
			m_detectedTemplate.Save(pathForResults);
		}

		public Template DetectedTemplate
		{
			get
			{
				return m_detectedTemplate;
			}
		}
	}
}
