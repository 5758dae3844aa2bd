/*
 * Adds a PowerPoint toolbar that reads slide text aloud through a shared speaker object and can
 * save that speech as an audio clip on the slide. On connection the class keeps the host
 * application and fetches the speaker singleton. The toolbar is then built, either at once or from
 * OnStartupComplete. Read and Save both take text from the current selection or, failing that,
 * from every shape on the first selected slide. Voice, rate and output format come from registry
 * values read through WScript.Shell. Shutdown deletes the toolbar by name, detaches the speaker
 * events and drops the COM references.
 */
namespace NewToolBar
{
	using System;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Management;
	using System.Runtime.InteropServices;
	using Extensibility;
	using Microsoft.Office.Core;
	using POWERPOINT = Microsoft.Office.Interop.PowerPoint;
	using System.IO;

	using System.Drawing;
	using SpeechLib;
	using NewToolBar.Properties;
	


	/// <summary>
	/// The ProgId here is the name that the toolbar buttons' OnAction string
	/// "!&lt;NewToolBarForPowerPoint.Connect&gt;" refers to, so the two must stay equal.
	/// </summary>
	[GuidAttribute("8EAACC63-193F-4FE2-9501-132229711EFB"), 
	ProgId("NewToolBarForPowerPoint.Connect")]
	
	public class Connect: IDTExtensibility2
	{
		
		/// <summary>
		/// Typed view of the same host object held in applicationObject; every slide, selection and
		/// command-bar call in the class goes through it.
		/// </summary>
		POWERPOINT.Application CurApplication = null;

		CommandBar cmdToolBar;
		CommandBarButton cmdBbtnRead;
		CommandBarButton cmdBbtnStop;
		CommandBarButton cmdBbtnSave;
		CommandBarButton cmdBbtnOption;

		private object applicationObject;
		private object addInInstance;

		FrmOption frmOption = null;
		/// <summary>
		/// Taken from clsSpeaker.GetInstance at connection; its highlight and read-ended events are
		/// attached later, by the first Read or Save click that finds clsPublic.HadInstantiate set.
		/// </summary>
		public clsSpeaker cSpeaker = null;

		/// <summary>
		/// Set true when reading is paused, and cleared on resume, stop or a fresh read from the
		/// ready state.
		/// </summary>
		public static bool glbIsPaused = false;//标志是否点击了暂停
		public static bool glbIsBackCursor = false;
		public static int glbPosition = 0;
		public static int glbSelectStart = 0;
		public static int glbSelectEnd = 0;

		/// <summary>
		/// Holds the text most recently sent to be spoken or saved; each Read from the ready state
		/// and each Save overwrites it.
		/// </summary>
		public static string strReadText = "";



		public Connect()
		{
			
			
		}

		/// <summary>
		/// PowerPoint hands in itself and the add-in object. Loaded after PowerPoint's start, the
		/// toolbar is built at once; at its start it waits for OnStartupComplete.
		/// </summary>
		public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
		{
			applicationObject = application;
			addInInstance = addInInst;
			CurApplication = (POWERPOINT.Application)application;
			cSpeaker = clsSpeaker.GetInstance();
			// In startup mode PowerPoint calls OnStartupComplete itself, so it is called here only
			// for a load after startup; calling it in both cases would build the toolbar twice.
			if(connectMode != Extensibility.ext_ConnectMode.ext_cm_Startup)
			{
				OnStartupComplete(ref custom);
			}
		}

		/// <summary>
		/// The toolbar carries the name OnBeginShutdown deletes. Each button's tag is its English
		/// function, whatever the caption's language.
		/// </summary>
		public void OnStartupComplete(ref System.Array custom)
		{
			// A language version of 0 selects Chinese captions and icons; any other value selects
			// English.
			bool blnCN = clsPublic.glbLangVersion == 0;
			string strOnAction = "!<NewToolBarForPowerPoint.Connect>";
			// OnBeginShutdown finds the toolbar by this exact name, so the two strings must match.
			cmdToolBar = AddToolbar("valmeno");
			// The tag, not the caption, is the key AddButton uses to look for an existing button,
			// so the same English tag is used in both languages.
			cmdBbtnRead = AddButton(cmdToolBar, blnCN ? "朗读" : "Read", "Read", strOnAction, 0, blnCN ? Resources.SmallPlayCN : Resources.SmallPlayEN, new _CommandBarButtonEvents_ClickEventHandler(cmdBbtnRead_Click));
			cmdBbtnStop = AddButton(cmdToolBar, blnCN ? "停止" : "Stop", "Stop", strOnAction, 0, blnCN ? Resources.SmallStopCN : Resources.SmallStopEN, new _CommandBarButtonEvents_ClickEventHandler(cmdBbtnStop_Click));
			cmdBbtnSave = AddButton(cmdToolBar, blnCN ? "保存" : "Save", "Save", strOnAction, 0, blnCN ? Resources.SmallSaveCN : Resources.SmallSaveEN, new _CommandBarButtonEvents_ClickEventHandler(cmdBbtnSave_Click));
			cmdBbtnOption = AddButton(cmdToolBar, blnCN ? "选项" : "Option", "Option", strOnAction, 0, blnCN ? Resources.SmallOptionCN : Resources.SmallOptionEN, new _CommandBarButtonEvents_ClickEventHandler(cmdBbtnOption_Click));
		}

		/// <summary>
		/// Gets the CommandBars collection by late-bound property access and adds a top-docked
		/// toolbar; returns null if any step throws.
		/// </summary>
		private CommandBar AddToolbar(string pToolbarName)
		{
			CommandBar commandBar = null;
			
			CommandBars commandBars = null;

			try
			{
				//应用程序的CommandBars集合
				try
				{
					commandBars = (CommandBars)applicationObject.GetType().
						InvokeMember("CommandBars",BindingFlags.GetProperty,null,applicationObject,null);
				}
				catch (Exception)
				{
					// Fallback for a host with no CommandBars property: the bars are read from its
					// ActiveExplorer instead.
					object ActExp= applicationObject.GetType().InvokeMember("ActiveExplorer",
						BindingFlags.GetProperty,null,applicationObject,null);

					commandBars = (CommandBars)ActExp.GetType().InvokeMember("CommandBars",
						BindingFlags.GetProperty,null,ActExp,null);
				}
				//在一个窗体中添加菜单按钮或工具条上按钮的方法是通过
				//在一个CommandBar对象中添加控件 
				#region 添加工具条
				object objBar = Missing.Value;
				// The last argument marks the bar as temporary, so Office does not keep it between
				// sessions.
				commandBar = commandBars.Add(pToolbarName,MsoBarPosition.msoBarTop,objBar,true);
				commandBar.Visible = true;
				#endregion
				return commandBar;
			}
			catch (Exception ex)
			{
				ex.ToString();
				return null;
			}

		}
		/// <summary>
		/// Adds a plain button whose icon is a built-in face chosen by pFaceID; returns null if the
		/// add fails.
		/// </summary>
		private CommandBarButton MakeNewButton(CommandBar pCommandBar,string pCaption,
			string pTag, int pFaceID,_CommandBarButtonEvents_ClickEventHandler pClickEventHandler)
		{
			object missingType = Type.Missing;
			
			try
			{
				CommandBarButton NewBtn = (CommandBarButton)pCommandBar.Controls.Add(
					MsoControlType.msoControlButton,missingType,missingType,missingType,
					missingType);

				NewBtn.Caption = pCaption;
				NewBtn.Tag = pTag;
				NewBtn.FaceId = pFaceID;
				NewBtn.Click += pClickEventHandler; 
				return NewBtn;
			}
			catch (Exception ex)
			{
				ex.ToString();
				return null;
			}
		}

		/// <summary>
		/// Sets the icon by putting pBitmap on the clipboard and calling PasteFace, which
		/// overwrites whatever the user had on the clipboard; caption, tag and tooltip are all
		/// pCaption.
		/// </summary>
		private CommandBarButton AddButton(string pCaption,int pFaceID,Bitmap pBitmap
			,_CommandBarButtonEvents_ClickEventHandler pClickEventHandler)
		{
			object missingType = Type.Missing;

			try
			{
				CommandBarButton NewBtn ;
				try
				{
					// The indexer throws when no control matches, and the catch turns that into
					// adding a new button, so an existing button is reused.
					NewBtn = (CommandBarButton)cmdToolBar.Controls[pCaption];
				}
				catch
				{
					NewBtn = (CommandBarButton)cmdToolBar.Controls.Add(
						MsoControlType.msoControlButton,missingType,missingType,missingType,
						missingType);
				}
             
				NewBtn.Caption = pCaption;
				NewBtn.Tag = pCaption;
				NewBtn.OnAction = "!<NewToolBarForPowerPoint.Connect>";
				NewBtn.TooltipText = pCaption;

				Clipboard.SetImage(pBitmap);
				NewBtn.PasteFace();

				NewBtn.Click += pClickEventHandler; 

				return NewBtn;


			}
			catch(Exception)
			{
				MessageBox.Show("Error adding button: " + pCaption,"Error");
				return null;
			}

		}
		
		/// <summary>
		/// Works on the cmdToolBar field rather than pToolBar, so cmdToolBar must already be
		/// assigned, as OnStartupComplete does before its first call.
		/// </summary>
		private CommandBarButton AddButton(CommandBar pToolBar,string pCaption,string pTag,string pOnAction
			,int pFaceID,Bitmap pBitmap
			,_CommandBarButtonEvents_ClickEventHandler pClickEventHandler)
		{
			object missingType = Type.Missing;

			try
			{
				CommandBarButton NewBtn;
				
				try
				{
					
					NewBtn = (CommandBarButton)cmdToolBar.Controls[pTag];
					
				}
				catch
				{
					NewBtn = (CommandBarButton)cmdToolBar.Controls.Add(
						Microsoft.Office.Core.MsoControlType.msoControlButton,missingType,missingType,missingType,
						missingType);
				}
				// Shows both icon and caption; the icon is assigned as an IPicture converted from
				// the bitmap, which leaves the clipboard untouched.
				NewBtn.Style = MsoButtonStyle.msoButtonIconAndCaption; 	
             
				NewBtn.Caption = pCaption;
				NewBtn.Tag = pTag;
				NewBtn.OnAction = pOnAction;
				NewBtn.TooltipText = pCaption;
				NewBtn.Picture = clsImageConverter.ImageToIPicture(pBitmap);

				// The handler is attached on every call, including calls that reuse a button found
				// by tag.
				NewBtn.Click += pClickEventHandler; 

				return NewBtn;


			}
			catch(Exception)
			{
				return null;
			}

		}
		
		public void cmdBbtnRead_Click(CommandBarButton pCommandBarButton,ref bool pBool)
		{
		
			// Subscribes the speaker events only once; Save does the same, so whichever button is
			// clicked first performs it and clears the flag.
			if(clsPublic.HadInstantiate)
			{
				cSpeaker = clsSpeaker.GetInstance();
                cSpeaker.EventHighLightSpokenWord += new clsSpeaker.HighLightSpokenWord(cSpeaker_EventHighLightSpokenWord);
                cSpeaker.EventReadEnded += new clsSpeaker.ReadEnded(cSpeaker_EventReadEnded);               
				clsPublic.HadInstantiate = false;
			}
            // The shell object is used only to read registry values through late-bound RegRead
            // calls.
            Type objType = typeof(WScript.Shell); 
			Object objShell; 
			objShell = Activator.CreateInstance(objType); 

			string strKey="";

			// The speaker's state picks the action: ready starts a new read and shows Pause;
			// reading pauses and shows Read; paused resumes and shows Pause.
			switch (cSpeaker.eState)
			{
				case SpeakState.S_READY:
					if(CurApplication.ActivePresentation==null)
						break;
					// Selected text or shapes take priority; when they give an empty string, all
					// text on the first slide of the selection is used.
					if(CurApplication.ActiveWindow.Selection.SlideRange.Count>0)
					{
						
						strReadText = GetSelectedText();
						if(strReadText.Length<=0)
						{
							// _Index(1) is the first slide of the range, since Office collections
							// count from 1.
							strReadText=this.GetAllTextOnSlide((POWERPOINT.Slide)CurApplication.ActiveWindow.Selection.SlideRange._Index(1));
						}
						glbIsBackCursor = false;
					}
					else
					{
						strReadText="No slide is selected";
					}

					if(glbIsPaused)
					{
						glbIsPaused = false;
					}
					else
					{
					}
				
					strKey = "HKEY_CURRENT_USER\\SOFTWARE\\FlameReader\\Office\\PowerPointReader";
					try
					{
						// RegRead throws when the value does not exist, and the empty catch then
						// leaves the speaker's current voice in place.
						string strVoice = objType.InvokeMember("RegRead",
							BindingFlags.InvokeMethod,null,
							objShell,new object[]{strKey}).ToString();
						// For an empty stored voice, Chinese mode walks glbVoice in order and
						// takes the first entry whose mapped name matches an installed voice;
						// English mode takes the first installed voice.
						if(strVoice=="")
						{
							string strDefaultVoice="";
							SpVoice objVoice = new SpVoice();
							if(clsPublic.glbLangVersion == 0)
							{
								for(int i=0;i<clsPublic.glbVoice.Length;i++)
								{
									strDefaultVoice = clsPublic.GetVoiceEN(clsPublic.glbVoice[i]);
									foreach( ISpeechObjectToken voice in objVoice.GetVoices("","") )
									{
										if(strDefaultVoice == voice.GetAttribute("Name"))
										{

											strVoice = strDefaultVoice;
											// Setting i to the array length ends the outer loop
											// after break leaves the inner one; for example, with
											// three entries and a match on the second, i becomes 3
											// and the search stops.
											i = clsPublic.glbVoice.Length;
											break;
										}
									}
								}
							}
							else
							{
								strVoice = objVoice.GetVoices("","").Item(0).GetAttribute("Name");
							}

						}

						cSpeaker.SetVoice(strVoice);
					}
					catch(Exception)
					{
					}
					

					strKey = "HKEY_CURRENT_USER\\SOFTWARE\\FlameReader\\Office\\PowerPointRate";
					try
					{
						// The stored rate must parse as an integer; a missing or non-numeric value
						// throws, and the current rate stays in effect.
						int inRate = int.Parse(objType.InvokeMember("RegRead",
							BindingFlags.InvokeMethod,null,objShell,new object[]{strKey}).ToString());
						cSpeaker.SetRate(clsCommon.GetRealSpeed(inRate));
					}
					catch(Exception)
					{
					}
					

					cSpeaker.Read(strReadText);
					this.SetButtonCaption(cmdBbtnRead,"Pause");
					
					break;
				case SpeakState.S_PAUSE:
					cSpeaker.Resume();
					glbIsPaused = false;
					this.SetButtonCaption(cmdBbtnRead,"Pause");
					// Lets the toolbar repaint its new caption and icon before control returns to
					// PowerPoint.
					Application.DoEvents();
					
					break;
				case SpeakState.S_READING:
					cSpeaker.Pause();
					glbIsPaused = true;
					this.SetButtonCaption(cmdBbtnRead,"Read");
					Application.DoEvents();
					break; 
			}
			

		}
		public void cmdBbtnStop_Click(CommandBarButton pCommandBarButton,ref bool pBool)
		{
			try
			{
				// Exceptions are swallowed so that Save can call this whether or not anything is
				// being spoken.
				cSpeaker.Stop();
				glbIsPaused = false;
			}
			catch{}
		}
		public void cmdBbtnSave_Click(CommandBarButton pCommandBarButton,ref bool pBool)
		{
			if(clsPublic.HadInstantiate)
			{
				cSpeaker = clsSpeaker.GetInstance();
                cSpeaker.EventHighLightSpokenWord += new clsSpeaker.HighLightSpokenWord(cSpeaker_EventHighLightSpokenWord);
                cSpeaker.EventReadEnded += new clsSpeaker.ReadEnded(cSpeaker_EventReadEnded);               
				clsPublic.HadInstantiate = false;
			}

			FrmFlash fFlash = new FrmFlash();
			bool blnSucceeded = false;
			bool blnCancel = false;
			string strSavePath = "";
			try
			{
				// A cancelled dialog returns early, but the finally block still runs: it shows no
				// message and re-enables the buttons.
				SaveFileDialog sfd = new SaveFileDialog();
				sfd.RestoreDirectory = true;
				if(clsPublic.glbLangVersion == 0)
					sfd.Title = "保存音频文件...";
				else
					sfd.Title = "Audio File Save As...";

				sfd.Filter = "*.mp3(*.mp3)|*.mp3|*.wav(*.wav)|*.wav";
				if(sfd.ShowDialog()==DialogResult.OK)
				{
					//Stop
					bool hadCanceled=false;
					// Any speech in progress is stopped before saving, and all four buttons stay
					// disabled until the finally block re-enables them.
					this.cmdBbtnStop_Click(cmdBbtnStop,ref hadCanceled);

					cmdBbtnRead.Enabled =false;
					cmdBbtnStop.Enabled = false;
					cmdBbtnSave.Enabled = false;
					cmdBbtnOption.Enabled = false;
					Application.DoEvents();

					string strSuffix = "";
					// FilterIndex counts from 1, so 1 is the mp3 entry and anything else means
					// wav.
					if(sfd.FilterIndex==1)
						strSuffix = ".mp3";
					else
						strSuffix = ".wav";
					//判断文件后缀
					if(sfd.FileName.Substring(sfd.FileName.Length-4,4)!=strSuffix)
						strSavePath = sfd.FileName +	strSuffix;
					else
						strSavePath = sfd.FileName;

					Application.DoEvents();

					fFlash.Top =1; 
					fFlash.Show();//显示闪烁窗体

					if(CurApplication.ActiveWindow.Selection.SlideRange.Count>0)
					{
						strReadText = GetSelectedText();
						if(strReadText.Length<=0)
						{
							strReadText=this.GetAllTextOnSlide((POWERPOINT.Slide)CurApplication.ActiveWindow.Selection.SlideRange._Index(1));
						}
						glbIsBackCursor = false;
					}
					else
					{
						strReadText="No slide is selected";
					}

					Type objType = typeof(WScript.Shell); 
					Object objShell; 
					objShell = Activator.CreateInstance(objType); 

					string strKey="";
					strKey = "HKEY_CURRENT_USER\\SOFTWARE\\FlameReader\\Office\\PowerPointReader";
					try
					{
						// Unlike Read, an empty stored voice is passed straight to SetVoice, with
						// no search for a default.
						string strVoice = objType.InvokeMember("RegRead",
							BindingFlags.InvokeMethod,null,
							objShell,new object[]{strKey}).ToString();

						cSpeaker.SetVoice(strVoice);
					}
					catch(Exception){}
					

					strKey = "HKEY_CURRENT_USER\\SOFTWARE\\FlameReader\\Office\\PowerPointRate";
					try
					{
						int inRate = int.Parse(objType.InvokeMember("RegRead",
							BindingFlags.InvokeMethod,null,objShell,new object[]{strKey}).ToString());
						cSpeaker.SetRate(clsCommon.GetRealSpeed(inRate));
					}
					catch(Exception){}
					
					strKey = "HKEY_CURRENT_USER\\SOFTWARE\\FlameReader\\Office\\PowerPointOutput";
					string strOutput = "";
					try
					{
						strOutput = objType.InvokeMember("RegRead",
							BindingFlags.InvokeMethod,null,objShell,new object[]{strKey}).ToString();
					}
					catch
					{
						// Output format name used when no value is stored in the registry.
						strOutput = "SAFT16kHz16BitStereo";
					}


					string strPath = strSavePath;
					// Speech is always rendered to WAV first; for "talk.mp3" the intermediate file
					// is "talk.wav".
					if(strSavePath.Substring(strSavePath.Length-3,3).ToUpper()!="WAV")
					{
						strPath = strSavePath.Substring(0,strSavePath.Length-4)+".wav";
					}

					if(cSpeaker.SaveToWav(strPath,strReadText,cSpeaker.GetAudioFormatType(strOutput)))
					{
						blnSucceeded = true;
						// For MP3 output, the WAV is converted and the intermediate WAV file is
						// then deleted.
						if(strSavePath.Substring(strSavePath.Length-3,3).ToUpper()=="MP3")
						{
							//WavToMp3
							if(!cSpeaker.WavToMp3(strPath,strSavePath))
							{
								blnSucceeded = false;
							}
							try
							{
								if(File.Exists(strPath))
									File.Delete(strPath);
							}
							catch{}
						}
						// The saved file is inserted into the slide that is currently selected.
						this.InsertAudioFile(strSavePath);	
					}
					else
						blnSucceeded = false;

					fFlash.Dispose();
				}
				else
				{
					//使用者点了“取消”
					fFlash=null;
					blnCancel = true;
					return;
				}
					
			}
			catch
			{
				blnSucceeded = false;
			}
			finally
			{
				// Reports the outcome unless the dialog was cancelled; on failure it also deletes
				// any file left at the chosen path.
				if(!blnCancel)
				{
					if(blnSucceeded)
					{
						if(clsPublic.glbLangVersion == 0)
							MessageBox.Show("保存成功！",clsPublic.glbProgramName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						else
							MessageBox.Show("File Saved Successfully!",clsPublic.glbProgramName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
					}
					else
					{
						if(clsPublic.glbLangVersion == 0)
							MessageBox.Show("保存音频文件失败，请重试！",clsPublic.glbProgramName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						else
							MessageBox.Show("Save audio file failed, please try again!",clsPublic.glbProgramName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						try
						{
							if(File.Exists(strSavePath))
								File.Delete(strSavePath);
							fFlash.Dispose();
						}
						catch
						{}
						
					}
				}
				cmdBbtnRead.Enabled =true;
				cmdBbtnStop.Enabled = true;
				cmdBbtnSave.Enabled = true;
				cmdBbtnOption.Enabled = true;
				Application.DoEvents();
			}
		}
		public void cmdBbtnOption_Click(CommandBarButton pCommandBarButton,ref bool pBool)
		{
			// One options form is reused until it is closed and disposed; showing it again also
			// restores it from a minimized state.
			if(frmOption==null || frmOption.IsDisposed)
			{
				frmOption = new FrmOption();
			}
			frmOption.Top =0;
			frmOption.Show();
            frmOption.WindowState = FormWindowState.Normal;
        }
		public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
		{
			// Deletes the toolbar first, while CurApplication is still set, because
			// OnBeginShutdown walks its CommandBars.
			this.OnBeginShutdown(ref custom);
			cmdToolBar = null;
			cmdBbtnRead = null;
			frmOption = null;

			applicationObject = null;
			// Removing through new delegate instances works, because delegates compare equal when
			// their target and method match.
			cSpeaker.EventHighLightSpokenWord -= new clsSpeaker.HighLightSpokenWord(cSpeaker_EventHighLightSpokenWord);
			cSpeaker.EventReadEnded -= new clsSpeaker.ReadEnded(cSpeaker_EventReadEnded);

			cSpeaker = null;
			CurApplication = null;
			// The double collect and wait runs pending finalizers, releasing the COM wrappers
			// whose fields were just set to null.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
	
		public void OnAddInsUpdate(ref System.Array custom)
		{
		}
	
		public void OnBeginShutdown(ref System.Array custom)
		{
			foreach (CommandBar cmdbar in CurApplication.CommandBars)
			{
				// Only the toolbar named "valmeno" is removed. Other command bars are left alone.
				if (cmdbar.Name == "valmeno")
				{
					// 直接删除
					try
					{
						// Delete failures are ignored so that shutdown continues; when
						// OnDisconnection calls this a second time, no matching bar is left.
						cmdbar.Delete();
					}
					catch{}
				}
			}
		}
	
		public void cSpeaker_EventHighLightSpokenWord( int pPos, int pLength)
		{
		}

		/// <summary>
		/// Runs when the speaker finishes, putting the Read caption and icon back on the Read
		/// button.
		/// </summary>
		public void cSpeaker_EventReadEnded()
		{
			try
			{
				this.SetButtonCaption(cmdBbtnRead,"Read");
				
				if(glbIsPaused==false)
				{
				}

			}
			catch
			{
			}
				
		}

		public void GoBackTwoWord()
		{
		}
		
		//设置按钮的文字
		private void SetButtonCaption(CommandBarButton pCmdBtn,string pBtnFunction)
		{
			System.Drawing.Bitmap bmpCN = null;
			System.Drawing.Bitmap bmpEN = null;

			string strTextCN="";
			string strTextEN="";

			string strTipCN="";
			string strTipEN="";


			switch(pBtnFunction.ToLower())
			{
				case "read":
					bmpCN = new System.Drawing.Bitmap(NewToolBar.Properties.Resources.SmallPlayCN);
					bmpEN = new System.Drawing.Bitmap(NewToolBar.Properties.Resources.SmallPlayEN);

					strTextCN="朗读";
					strTipCN="朗读";
					strTextEN="Read";
					strTipEN="Read";
					break;
				case "pause":
					bmpCN = new System.Drawing.Bitmap(NewToolBar.Properties.Resources.SmallPauseCN);
					bmpEN = new System.Drawing.Bitmap(NewToolBar.Properties.Resources.SmallPauseEN);

					strTextCN="暂停";
					strTipCN="暂停";
					strTextEN="Pause";
					strTipEN="Pause";
					break;
				case "stop":
					bmpCN = new System.Drawing.Bitmap(NewToolBar.Properties.Resources.SmallStopCN);
					bmpEN = new System.Drawing.Bitmap(NewToolBar.Properties.Resources.SmallStopEN);

					strTextCN="停止";
					strTipCN="停止";
					strTextEN="Stop";
					strTipEN="Stop";
					break;
				case "save":
					bmpCN = new System.Drawing.Bitmap(NewToolBar.Properties.Resources.SmallSaveCN);
					bmpEN = new System.Drawing.Bitmap(NewToolBar.Properties.Resources.SmallSaveEN);

					strTextCN="保存";
					strTipCN="保存";
					strTextEN="Save";
					strTipEN="Save";
					break;

				case "option":
					bmpCN = new System.Drawing.Bitmap(NewToolBar.Properties.Resources.SmallOptionCN);
					bmpEN = new System.Drawing.Bitmap(NewToolBar.Properties.Resources.SmallOptionEN);

					strTextCN="选项";
					strTipCN="选项";
					strTextEN="Option";
					strTipEN="Option";
					break;
			}
			if(clsPublic.glbLangVersion==0)
			{
				cmdBbtnRead.Caption = strTextCN;
				cmdBbtnRead.TooltipText = strTipCN;
				cmdBbtnRead.Picture = clsImageConverter.ImageToIPicture(bmpCN);
			}
			else
			{
				cmdBbtnRead.Caption = strTextEN;
				cmdBbtnRead.TooltipText = strTipEN;
				cmdBbtnRead.Picture = clsImageConverter.ImageToIPicture(bmpEN);
			}
			
				
			
		}


		//设置保存按钮的可用与否的状态
		private void SetButtonEnable(bool pEnabled)
		{
			try
			{
				Bitmap bm = null;
				if(pEnabled)
				{
					if(clsPublic.glbLangVersion==0)
					{
						bm = new System.Drawing.Bitmap(NewToolBar.Properties.Resources.SmallSaveCN);
						cmdBbtnSave.TooltipText="保存";
						cmdBbtnSave.Picture = clsImageConverter.ImageToIPicture(bm);
					}
					else
					{
						bm = new System.Drawing.Bitmap(NewToolBar.Properties.Resources.SmallSaveEN);
						cmdBbtnSave.TooltipText="Save";
						cmdBbtnSave.Picture = clsImageConverter.ImageToIPicture(bm);
					}
				}
				else
				{
					if(clsPublic.glbLangVersion==0)
					{
						bm = new System.Drawing.Bitmap(NewToolBar.Properties.Resources.SmallSaveblkCN);
						cmdBbtnSave.TooltipText="";
						cmdBbtnSave.Picture = clsImageConverter.ImageToIPicture(bm);
					}
					else
					{
						bm = new System.Drawing.Bitmap(NewToolBar.Properties.Resources.SmallSaveblkEN);
						cmdBbtnSave.TooltipText="";
						cmdBbtnSave.Picture = clsImageConverter.ImageToIPicture(bm);
					}
				}
				cmdBbtnSave.Enabled = pEnabled;
				Application.DoEvents();
			}
			catch{}


		}

		////////////////////////////////////////////////
		private string TextFromShape(POWERPOINT.Shape pShape)
		{
			// For a table, every cell's text is read row by row, each followed by ".\r\n"; a 2×2
			// table yields four segments. Other shapes give their text only when they have a text
			// frame that holds text.
			string strText="";

			switch(pShape.Type)
			{
				case Microsoft.Office.Core.MsoShapeType.msoTable:
					POWERPOINT.Table table= pShape.Table;
					int rows = table.Rows.Count;
					int cols = table.Columns.Count;

					for (int r= 1;r<=rows;r++)
					{
						for (int c = 1;c<=cols;c++)
						{
							strText = strText +table.Cell(r,c).Shape.TextFrame.TextRange.Text+".\r\n";
						}
					}
					table=null;
					break;
				case Microsoft.Office.Core.MsoShapeType.msoTextBox:
				case Microsoft.Office.Core.MsoShapeType.msoScriptAnchor:
				default:
					if(pShape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
					{
						if(pShape.TextFrame.HasText == Microsoft.Office.Core.MsoTriState.msoTrue)
						{
							strText = pShape.TextFrame.TextRange.Text;
						}

					}
					break;

			}
			return strText;
		}

		/// <summary>
		/// This function retrievals selected text.
		/// </summary>
		/// <returns></returns>
		private string GetSelectedText()
		{
			string strSelectedText="";

			// A text selection returns just the selected characters; any other selection type
			// except shapes gives an empty string, which makes the callers fall back to the whole
			// slide.
			if (CurApplication.ActiveWindow.Selection.Type == POWERPOINT.PpSelectionType.ppSelectionText)
			{
				strSelectedText = CurApplication.ActiveWindow.Selection.TextRange.Text ;
			}

			else if (CurApplication.ActiveWindow.Selection.Type == POWERPOINT.PpSelectionType.ppSelectionShapes)
			{
				foreach (POWERPOINT.Shape shape in CurApplication.ActiveWindow.Selection.ShapeRange)
				{
					// Each selected shape adds ".\r\n" even when it has no text, so a shape
					// selection never returns empty and never triggers the fallback to the whole
					// slide.
					strSelectedText = strSelectedText + this.TextFromShape(shape) + ".\r\n";
				}
			}
 
			return strSelectedText;

		}

		private string GetAllTextOnSlide(POWERPOINT.Slide pSlide)
		{
			string strText="";
			
				POWERPOINT.Shapes s = pSlide.Shapes;
				// Uses the same ".\r\n" separator after every shape, including shapes without
				// text.
				foreach (POWERPOINT.Shape shape in s)
				{
					strText = strText + this.TextFromShape(shape)+".\r\n";
				}

			return strText;
		}

		/// <summary>
		/// Places the file at 40,40 points with -1 width and height to keep its own size, then adds
		/// a media-play effect at position 1 of the main sequence, triggered with the previous
		/// effect.
		/// </summary>
		private void InsertAudioFile(string pPath)
		{
			//插入一个声音文件

			POWERPOINT.Shape audioShape = CurApplication.ActiveWindow.Selection.SlideRange.Shapes.AddMediaObject
				(pPath,40,40,-1,-1);

			CurApplication.ActiveWindow.Selection.SlideRange.TimeLine.MainSequence.AddEffect
				(audioShape,POWERPOINT.MsoAnimEffect.msoAnimEffectMediaPlay,POWERPOINT.MsoAnimateByLevel.msoAnimateLevelNone
				,POWERPOINT.MsoAnimTriggerType.msoAnimTriggerWithPrevious,1);

		}

	}//end of class Connect
}//end of namespace NewToolBar
