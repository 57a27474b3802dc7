/*
 * Defines the event payloads that report install progress. One kind announces a step and may carry
 * a file name or a file count. The other moves a progress bar and may also change its style. Each
 * constructor decides which fields hold real values, and CurrentStep lists the steps that can be
 * announced.
 */
using System;

namespace IXVEVO.Client.SccmIntegrationKit
{
    #region "EventArgs Classes"
    /// <summary>
    /// Provide class which hold the information for individual update progress
    /// </summary>
    public class NextStepEventArgs : System.EventArgs 
    {
        #region "Member Properties"
		private CurrentStep eventStep; 
        private int fileCount; 
        /// <summary>
        /// Starts empty, so the step and count constructors leave FileName as an empty string
        /// rather than null.
        /// </summary>
        private string fileName = string.Empty; 
        #endregion 
        
        #region "Constructor"
		/// <summary>
		/// Only the step is set here, so FileCount stays 0.
		/// </summary>
		public NextStepEventArgs(CurrentStep eventStep) 
		{ 
			this.eventStep = eventStep; 
		} 

		/// <summary>
		/// Giving a file name always means the Copying step.
		/// </summary>
		public NextStepEventArgs(string fileName) 
		{ 
			this.eventStep = CurrentStep.Copying; 
			this.fileName = fileName; 
		} 

		/// <summary>
		/// Giving a count always means the BeginCopying step.
		/// </summary>
		public NextStepEventArgs(int fileCount) 
		{ 
			this.eventStep = CurrentStep.BeginCopying; 
			this.fileCount = fileCount; 
        } 
        #endregion

        #region "Public Properties"
		public CurrentStep EventStep 
		{ 
			get 
			{ 
				return this.eventStep; 
			} 
		} 
		public string FileName 
		{ 
			get 
			{ 
                return this.fileName; 
			} 
		} 
		public int FileCount 
		{ 
			get 
			{ 
                return this.fileCount; 
			} 
        }
        #endregion
    }

    /// <summary>
    /// Update progress bar status
    /// </summary>
    public class ProgressBarUpdateEventArgs : System.EventArgs 
    {
        #region "Member Properties"
        private int barPosition; 
        private bool updateProgressBarOnly; 
        private System.Windows.Forms.ProgressBarStyle barStyle; 
        #endregion 
		
        #region "Constructor"
		/// <summary>
		/// UpdateProgressBarOnly is false here, which marks BarStyle as holding a supplied value.
		/// </summary>
		public ProgressBarUpdateEventArgs(int barPosition, System.Windows.Forms.ProgressBarStyle barStyle) 
		{ 
			this.barStyle = barStyle; 
			this.updateProgressBarOnly = false; 
			this.barPosition = barPosition; 
		} 

		/// <summary>
		/// BarStyle keeps the enum's default here, so it means something only when
		/// UpdateProgressBarOnly is false.
		/// </summary>
		public ProgressBarUpdateEventArgs(int barPosition) 
		{ 
			this.barPosition = barPosition; 
			this.updateProgressBarOnly = true; 
        } 
        #endregion
        
        #region "Public Properties"
		public int BarPosition 
		{ 
			get 
			{ 
				return this.barPosition; 
			} 
		} 
		public bool UpdateProgressBarOnly 
		{ 
			get 
			{ 
				return this.updateProgressBarOnly; 
			} 
		} 

		public System.Windows.Forms.ProgressBarStyle BarStyle 
		{ 
			get 
			{ 
				return this.barStyle; 
			} 
        }
        #endregion
    } 
    #endregion
    
    #region "Enum Class"
	public enum CurrentStep 
	{ 
		Extracting,
        WebUpdateCheck, 
        BeginCopying, 
        Copying, 
        Error, 
        Registering, 
        Cleanup 
	} 
    #endregion
} 
