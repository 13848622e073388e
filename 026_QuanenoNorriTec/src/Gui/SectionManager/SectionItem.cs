/*
 * Draws one section as a rounded card in an item view and answers hit tests for it. Paint runs
 * three passes in order on the Graphics assigned to Graphic. PaintPreviewSection fills the card
 * and, for non-mute sections, draws a preview image from GuiHandler plus per-channel rules.
 * PaintBorder outlines the card, using a thicker SelectedFrameColor pen when selected. PaintInfo
 * writes the name with its length in ms and, when set, the data ROM usage. Painting reads
 * SectionContent and StringFormat directly, and layout values such as drawStartPosition and the
 * channel metrics are fields rewritten on every paint.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.Action.Gui.ItemViewComponent;
using Quaneno.Action.Gui.ActionComponent;

namespace Quaneno.NorriTec.Gui.SectionManager
{
	public class SectionItem : Quaneno.Action.Gui.ItemViewComponent.ItemView.IViewItem
	{
		/// <summary>
		/// Corner radius of the filled background. marginRadius is the smaller radius of the
		/// outline drawn over it, and nameHeight is the fixed title band used by the
		/// content-section layout.
		/// </summary>
		private readonly float arcRadius = 10F;
		private readonly float marginRadius = 4F;
		private readonly float nameHeight = 14F;
		
		protected Padding pads;
		protected PointF location;
		protected SizeF size;
		protected Graphics graphic;
		protected bool isSelected;
		protected Font stringFormat;
		private ISection sectionContent;
		private Region MyRegion = new Region();
		private Color selectedFrameColor = Color.Orange;
		/// <summary>
		/// A 3 px pen that the SelectedFrameColor setter rebuilds, so the pen always follows the
		/// chosen colour.
		/// </summary>
		private Pen selectedBorderColor ;
		/// <summary>
		/// 1 px ControlDark pen used for unselected outlines and for all the internal rules.
		/// </summary>
		private readonly Pen borderColor;
		private readonly Brush backgroundColor;
		private readonly Brush characterColor;
		private readonly Brush errorCharacterColor;
		private SizeF nameSize;
		private PointF drawStartPosition;
		private Brush removeButtonBackgroundColor;
		private Pen removeButtonCrossColor;
		
		#region IViewItem Members
		
		public Padding Pads
		{
			get{ return this.pads; }
			set{ this.pads = value; }
		}

		public PointF Location
		{
			get{ return this.location; }
			set{ this.location = value; }
		}

		public SizeF Size
		{
			get{ return this.size; }
			set{ this.size = value; }
		}

		public Graphics Graphic
		{
			get{ return this.graphic; }
			// Assigning a Graphics re-measures the name. SetNameLocation does nothing until
			// StringFormat and SectionContent are also set, and setting StringFormat alone never
			// triggers a re-measure.
			set{ 
					this.graphic = value;
					this.SetNameLocation();
				}
		}

		public bool IsSelected
		{
			get{ return this.isSelected; }
			set{ this.isSelected = value; }			
		}

		public Font StringFormat
		{ 
			get{ return this.stringFormat; } 
			set{ this.stringFormat = value; }
		}
		
		#endregion
		
		#region ISection 
		
		public string Name
		{
			// Name and Channels forward to SectionContent, so it has to be assigned before they
			// are used.
			get{ return this.sectionContent.Name; }
			set{ this.sectionContent.Name = value; }
		}

		public List<IChannel> Channels
		{
			get{ return this.sectionContent.Channels; }
			set{ this.sectionContent.Channels = value; }
		}
		
		public Bitmap PreviewImage
		{
			// Overwritten with the image from GuiHandler.GetSectionPreview during each paint of a
			// non-mute section.
			get;set;
		}
		
		#endregion
		
		
		public ISection SectionContent
		{
			get{ return this.sectionContent; }
			set{ this.sectionContent = value; this.SetNameLocation();  }
		}
		
		public Color SelectedFrameColor
		{
			get{ return this.selectedFrameColor;}
			set{ this.selectedFrameColor = value; this.selectedBorderColor = new Pen( this.selectedFrameColor, 3 ); }
		}
		
		/// <summary>
		/// PaintInfo prints these sizes in hex. The usage line appears only when UsedDataRomSize is
		/// above zero, and it turns red when it exceeds MaxDataRomSize.
		/// </summary>
		public long MaxDataRomSize
		{
			get;set;
		}
		
		public long UsedDataRomSize
		{
			get;set;
		}
		
		public string DataRomSizeUnit
		{
			get;set;
		} = "";
		
		public SectionItem()
		{
			this.pads = new Padding( 10, 10, 10, 10 );
			this.location = new PointF( 0, 0 );
			// The default card is 159 by 90. Location stays at (0,0), which Contains treats as a
			// miss, until the view moves the item.
			this.size = new SizeF( 159, 90 );
			this.graphic = null;
			this.borderColor = new Pen( SystemColors.ControlDark );
			this.selectedBorderColor = new Pen( this.selectedFrameColor, 3 );
			this.backgroundColor = new SolidBrush( Color.White );
			this.characterColor = new SolidBrush( Color.Black );
			this.errorCharacterColor = new SolidBrush( Color.Red );
			this.isSelected = false;
			// pads.All is 10 here, giving (20,20); every paint pass recomputes this point from
			// Location instead.
			this.drawStartPosition = new PointF( this.arcRadius + this.pads.All, this.arcRadius + this.pads.All );
			this.removeButtonBackgroundColor = new SolidBrush( Color.LightPink );
			this.removeButtonCrossColor = new Pen( Color.White, 3 );
			this.drawLineColor = new Pen( Color.Blue );
		}
		
		private void SetNameLocation()
		{
			if( this.graphic != null && this.stringFormat != null && this.sectionContent != null )
			{
				// Caches only the name's measured size; PaintInfo measures the full title again on
				// its own.
				this.nameSize = this.graphic.MeasureString( this.sectionContent.Name, this.stringFormat );
			}
		}
		
		public bool Contains( PointF Location )
		{
			// An item still at the origin never reports a hit, even for points inside its area.
			if( this.location.X == 0 && this.location.Y == 0 )
			{
				return false;
			}
			// Strict comparisons exclude the edges. At Location (10,10) with the default size,
			// (11,50) hits, but (10,50) and (169,50) do not.
			if( Location.Y > this.location.Y && 
			    Location.Y < this.location.Y + this.size.Height && 
			    Location.X > this.location.X && 
			    Location.X < this.location.X + this.size.Width  )
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		
		public virtual void Paint()
		{
			// Nothing is drawn without a Graphics. Each pass paints over the previous one, so the
			// outline and the text end up on top of the preview image.
			if( this.graphic != null )
			{				
				this.PaintPreviewSection( this.graphic );
				this.PaintBorder();
				this.PaintInfo( this.graphic );
			}
		}
		
		/// <summary>
		/// Builds a filled rounded rectangle from two overlapping rectangles and four quarter pies.
		/// One rectangle is inset by arcRadius horizontally at full height, the other vertically at
		/// full width. It then outlines the shape with arcs and straight edges of the same radius,
		/// using the 3 px pen when selected.
		/// </summary>
		private void PaintBackground( Graphics g )
		{
			//set all of section as white for background
			this.drawStartPosition = new PointF( this.arcRadius + this.location.X, this.arcRadius + this.location.Y );
			g.FillRectangle( this.backgroundColor, this.drawStartPosition.X, this.location.Y, this.size.Width - 2 * this.arcRadius, this.size.Height );						
			g.FillRectangle( this.backgroundColor, this.location.X, this.drawStartPosition.Y, this.size.Width, this.size.Height - 2 * this.arcRadius );						
			// GDI+ measures angles clockwise from the positive X axis. So 180–270 is the top-left
			// corner, 90–180 bottom-left, 270–360 top-right and 0–90 bottom-right. The bottom
			// corners are raised 1 px to meet the bottom edge drawn at Height - 1.
			g.FillPie( this.backgroundColor, this.location.X, this.location.Y, 2 * this.arcRadius, 2 * this.arcRadius, 180, 90 );
			g.FillPie( this.backgroundColor, this.location.X, this.location.Y + this.size.Height - 2 * this.arcRadius - 1, 2 * this.arcRadius, 2 * this.arcRadius, 90, 90 );
			g.FillPie( this.backgroundColor, this.location.X + this.size.Width - 2 * this.arcRadius, this.location.Y, 2 * this.arcRadius, 2 * this.arcRadius, 270, 90 );
			g.FillPie( this.backgroundColor, this.location.X + this.size.Width - 2 * this.arcRadius, this.location.Y + this.size.Height - 2 * this.arcRadius - 1, 2 * this.arcRadius, 2 * this.arcRadius, 0, 90 );
			//paiting the border
			if( this.isSelected == false )
			{
				this.graphic.DrawArc( this.borderColor, this.location.X, this.location.Y, 2 * this.arcRadius, 2 * this.arcRadius, 180, 90 );
				this.graphic.DrawArc( this.borderColor, this.location.X, this.location.Y + this.size.Height - 2 * this.arcRadius - 1, 2 * this.arcRadius, 2 * this.arcRadius, 90, 90 );
				this.graphic.DrawArc( this.borderColor, this.location.X + this.size.Width - 2 * this.arcRadius, this.location.Y, 2 * this.arcRadius, 2 * this.arcRadius, 270, 90 );
				this.graphic.DrawArc( this.borderColor, this.location.X + this.size.Width - 2 * this.arcRadius, this.location.Y + this.size.Height - 2 * this.arcRadius - 1, 2 * this.arcRadius, 2 * this.arcRadius, 0, 90 );
				this.graphic.DrawLine( this.borderColor, this.location.X + this.arcRadius , this.location.Y, this.location.X + this.size.Width - this.arcRadius + 1, this.location.Y );
				this.graphic.DrawLine( this.borderColor, this.location.X + this.arcRadius, this.location.Y + this.size.Height - 1, this.location.X + this.size.Width - this.arcRadius + 1, this.location.Y + this.size.Height - 1 );
				this.graphic.DrawLine( this.borderColor, this.location.X, this.location.Y + this.arcRadius, this.location.X, this.location.Y + this.size.Height - this.arcRadius );
				this.graphic.DrawLine( this.borderColor, this.location.X + this.size.Width, this.location.Y + this.arcRadius, this.location.X + this.size.Width, this.location.Y + this.size.Height - this.arcRadius );
			}
			else
			{
				this.graphic.DrawArc( this.selectedBorderColor, new RectangleF( this.location.X, this.location.Y, 2 * this.arcRadius, 2 * this.arcRadius ), 180, 90 );
				this.graphic.DrawArc( this.selectedBorderColor, new RectangleF( this.location.X, this.location.Y + this.size.Height - 2 * this.arcRadius - 1, 2 * this.arcRadius, 2 * this.arcRadius ), 90, 90 );
				this.graphic.DrawArc( this.selectedBorderColor, new RectangleF( this.location.X + this.size.Width - 2 * this.arcRadius, this.location.Y, 2 * this.arcRadius, 2 * this.arcRadius ), 270, 90 );
				this.graphic.DrawArc( this.selectedBorderColor, new RectangleF( this.location.X + this.size.Width - 2 * this.arcRadius, this.location.Y + this.size.Height - 2 * this.arcRadius - 1, 2 * this.arcRadius, 2 * this.arcRadius ), 0, 90 );
				this.graphic.DrawLine( this.selectedBorderColor, this.location.X + this.arcRadius, this.location.Y, this.location.X + this.size.Width - this.arcRadius + 1, this.location.Y );
				this.graphic.DrawLine( this.selectedBorderColor, this.location.X + this.arcRadius, this.location.Y + this.size.Height - 1, this.location.X + this.size.Width - this.arcRadius + 1, this.location.Y + this.size.Height - 1 );
				this.graphic.DrawLine( this.selectedBorderColor, this.location.X, this.location.Y + this.arcRadius, this.location.X, this.location.Y + this.size.Height - this.arcRadius );
				this.graphic.DrawLine( this.selectedBorderColor, this.location.X + this.size.Width, this.location.Y + this.arcRadius, this.location.X + this.size.Width, this.location.Y + this.size.Height - this.arcRadius );
			}			
		}
		
		/// <summary>
		/// Top margin above the title band; PaintPreviewSection resets it to 6 at the start of
		/// every paint.
		/// </summary>
		private float margin = 6;
		private float drawChannelCount;
		
		private int startChannelIndex = 0;
		
		private void PaintPreviewSection( Graphics g )
		{
			this.margin = 6F;
			// Mute sections get only the white card and two rules, one under the measured title
			// and one a margin above the bottom edge. No preview image is requested for them.
			if( this.sectionContent.IsMute )
			{//this is mute section, paint as white background and with time text
				this.drawStartPosition = new PointF( this.location.X + this.arcRadius, this.location.Y + this.arcRadius );
				g.FillRectangle( this.backgroundColor, this.drawStartPosition.X, this.location.Y, this.size.Width - 2 * this.arcRadius, this.size.Height );						
				g.FillRectangle( this.backgroundColor, this.location.X, this.drawStartPosition.Y, this.size.Width, this.size.Height - 2 * this.arcRadius );						
				g.FillPie( this.backgroundColor, this.location.X, this.location.Y, 2 * this.arcRadius, 2 * this.arcRadius, 180, 90 );
				g.FillPie( this.backgroundColor, this.location.X, this.location.Y + this.size.Height - 2 * this.arcRadius - 1, 2 * this.arcRadius, 2 * this.arcRadius, 90, 90 );
				g.FillPie( this.backgroundColor, this.location.X + this.size.Width - 2 * this.arcRadius, this.location.Y, 2 * this.arcRadius, 2 * this.arcRadius, 270, 90 );
				g.FillPie( this.backgroundColor, this.location.X + this.size.Width - 2 * this.arcRadius, this.location.Y + this.size.Height - 2 * this.arcRadius - 1, 2 * this.arcRadius, 2 * this.arcRadius, 0, 90 );
				
				//Paint name, time text
				float nameHeight = g.MeasureString( this.sectionContent.Name, this.stringFormat ).Height;
				// The local nameHeight measured from the actual font shadows the fixed 14 px field
				// used by the content branch.
				g.DrawLine( this.borderColor, this.location.X + this.arcRadius - 2 , this.location.Y + this.margin + nameHeight - 1, this.location.X + this.size.Width - this.arcRadius + 2, this.location.Y + this.margin + nameHeight - 1 );				
				g.DrawLine( this.borderColor, this.location.X + this.arcRadius - 2, this.location.Y + this.size.Height - this.margin , this.location.X + this.size.Width - this.arcRadius + 2, this.location.Y + this.size.Height - this.margin );				
			}
			else
			{//this is content section, paint as preview with channels
				// Counts enabled channels, capped at 7, to decide how many horizontal slots the
				// card is split into.
				this.drawChannelCount = 0;
				foreach( IChannel C in this.sectionContent.Channels )
				{
					if( C.Enable == true )
					{
						this.drawChannelCount ++;
					}
				}
				if( this.drawChannelCount > 7 )
				{
					this.drawChannelCount = 7;
				}
				this.startChannelIndex = 0;
				// The height left for channels after the top margin, two title bands and a 3 px
				// gap per channel. With the default 90 px card and 7 channels, 90 - 6 - 28 - 21 =
				// 35, so each slot is 5 px; with 3 channels, 47 / 3 ≈ 15.67 px. With no enabled
				// channel the double division gives infinity, but the slot loop then runs zero
				// times.
				this.totalHeight = ( this.size.Height - this.margin * 1 - this.nameHeight * 2 - this.drawChannelCount * 3 );
				this.channelHeight = this.totalHeight / this.drawChannelCount;
				
				this.drawPixelPerHScaleValue = 0;
				this.drawPixelPerVScaleValue = this.channelHeight / 100;
				this.baseOffset = 0;
				
				this.drawStartPosition = new PointF( this.location.X + this.arcRadius , this.location.Y + this.arcRadius );
				g.FillRectangle( this.backgroundColor, this.drawStartPosition.X, this.location.Y, this.size.Width - 2 * this.arcRadius , this.size.Height );						
				g.FillRectangle( this.backgroundColor, this.location.X, this.drawStartPosition.Y, this.size.Width, this.size.Height - 2 * this.arcRadius );						
				g.FillPie( this.backgroundColor, this.location.X, this.location.Y, 2 * this.arcRadius, 2 * this.arcRadius, 180, 90 );
				g.FillPie( this.backgroundColor, this.location.X, this.location.Y + this.size.Height - 2 * this.arcRadius - 1, 2 * this.arcRadius, 2 * this.arcRadius, 90, 90 );
				g.FillPie( this.backgroundColor, this.location.X + this.size.Width - 2 * this.arcRadius, this.location.Y, 2 * this.arcRadius, 2 * this.arcRadius, 270, 90 );
				g.FillPie( this.backgroundColor, this.location.X + this.size.Width - 2 * this.arcRadius, this.location.Y + this.size.Height - 2 * this.arcRadius - 1, 2 * this.arcRadius, 2 * this.arcRadius, 0, 90 );
						
				if( this.sectionContent != null && this.sectionContent.Channels.Count < this.drawChannelCount )
				{
					this.drawChannelCount = this.sectionContent.Channels.Count;
				}
														
				// Rule under the title band at margin + nameHeight - 1, which is 19 px below the
				// card top.
				g.DrawLine( this.borderColor, this.location.X + this.arcRadius - 2 , this.location.Y + this.margin + this.nameHeight - 1, this.location.X + this.size.Width - this.arcRadius + 2, this.location.Y + this.margin + this.nameHeight - 1 );	
				// i counts drawn slots while startChannelIndex walks the channel list. Each slot
				// is paired with the next enabled channel, and disabled channels are passed over.
				for( this.i = 0 ; this.i < this.drawChannelCount ; this.i ++ )
				{					
					this.baseOffset = ( this.margin + this.nameHeight + ( this.i ) * ( this.channelHeight + 3 ) );
					// The horizontal scale is the inner width plus 4 px, divided by the time of
					// channel i's last node. For a 159 px card and a last time of 500, that is 143
					// / 500 ≈ 0.286 px per time unit; it is 0 when the channel has no nodes.
					this.drawPixelPerHScaleValue = this.sectionContent.Channels[ this.i ].Nodes.Count > 0 ? ( this.size.Width - 2 * this.arcRadius + 4 ) / this.sectionContent.Channels[ this.i ].Nodes[ this.sectionContent.Channels[ this.i ].Nodes.Count - 1 ].Time : 0; 
					for( this.j = this.startChannelIndex ; this.j < this.sectionContent.Channels.Count ; this.j ++ )
					{
						if( this.sectionContent.Channels[ this.j ].Enable == true )
						{
							double CurrentSectionRefTime = 0;
							// The reference time is taken from channel 0's last node only when
							// that channel has at least two nodes; otherwise Resolution gets 0.
							if( this.sectionContent.Channels[ 0 ].Nodes.Count >= 2 )
							{
								CurrentSectionRefTime = this.sectionContent.Channels[ 0 ].Nodes[ this.sectionContent.Channels[ 0 ].Nodes.Count - 1 ].Time;
							}
							ActionGraphicProperties Props = new ActionGraphicProperties( new Size( (int)this.size.Width, (int)this.size.Height ), new Resolution( CurrentSectionRefTime, 100D ) );
							Props.DrawLineColor = new Pen( Color.Blue );
							
							// Requests a preview of the whole section, not of channel j alone,
							// sized to the card. It is drawn at the card's top-left corner and
							// also kept in PreviewImage.
							PreviewImage = GuiHandler.GetSectionPreview( Props, this.sectionContent );
							g.DrawImage( PreviewImage, this.location.X, this.location.Y );
							
							// The next slot's search resumes after this channel.
							this.startChannelIndex = this.j + 1;
							break;
						}
					}
					// Two rules 2 px apart close each slot at margin + nameHeight + (i + 1) *
					// (channelHeight + 3). With 5 px slots, the first pair sits 26 and 28 px below
					// the card top.
					g.DrawLine( this.borderColor, this.location.X + this.arcRadius - 2, (float)( this.location.Y + this.margin + this.nameHeight + ( this.i + 1 ) * ( this.channelHeight + 3 ) - 2 ), this.location.X + this.size.Width - this.arcRadius + 2, (float)( this.location.Y + this.margin + this.nameHeight + ( this.i + 1 ) * ( this.channelHeight + 3 ) - 2 ) );	
					g.DrawLine( this.borderColor, this.location.X + this.arcRadius - 2, (float)( this.location.Y + this.margin + this.nameHeight + ( this.i + 1 ) * ( this.channelHeight + 3 ) ), this.location.X + this.size.Width - this.arcRadius + 2, (float)( this.location.Y + this.margin + this.nameHeight + ( this.i + 1 ) * ( this.channelHeight + 3 ) ) );	
				}
			}
		}
		
		/// <summary>
		/// The outline uses the 4 px marginRadius, not the 10 px background radius, and is drawn
		/// after the preview so it lies over the image's edges.
		/// </summary>
		private void PaintBorder()
		{
			this.drawStartPosition = new PointF( this.arcRadius + this.location.X, this.arcRadius + this.location.Y );
			//paiting the border
			if( this.isSelected == false )
			{
				this.graphic.DrawArc( this.borderColor, this.location.X, this.location.Y, 2 * this.marginRadius, 2 * this.marginRadius, 180, 90 );
				this.graphic.DrawArc( this.borderColor, this.location.X, this.location.Y + this.size.Height - 2 * this.marginRadius - 1, 2 * this.marginRadius, 2 * this.marginRadius, 90, 90 );
				this.graphic.DrawArc( this.borderColor, this.location.X + this.size.Width - 2 * this.marginRadius, this.location.Y, 2 * this.marginRadius, 2 * this.marginRadius, 270, 90 );
				this.graphic.DrawArc( this.borderColor, this.location.X + this.size.Width - 2 * this.marginRadius, this.location.Y + this.size.Height - 2 * this.marginRadius - 1, 2 * this.marginRadius, 2 * this.marginRadius, 0, 90 );
				this.graphic.DrawLine( this.borderColor, this.location.X + this.marginRadius , this.location.Y, this.location.X + this.size.Width - this.marginRadius + 1, this.location.Y );
				this.graphic.DrawLine( this.borderColor, this.location.X + this.marginRadius, this.location.Y + this.size.Height - 1, this.location.X + this.size.Width - this.marginRadius + 1, this.location.Y + this.size.Height - 1 );
				this.graphic.DrawLine( this.borderColor, this.location.X, this.location.Y + this.marginRadius, this.location.X, this.location.Y + this.size.Height - this.marginRadius );
				this.graphic.DrawLine( this.borderColor, this.location.X + this.size.Width, this.location.Y + this.marginRadius, this.location.X + this.size.Width, this.location.Y + this.size.Height - this.marginRadius );
			}
			else
			{
				// Selected items follow the same path with the 3 px SelectedFrameColor pen.
				this.graphic.DrawArc( this.selectedBorderColor, new RectangleF( this.location.X, this.location.Y, 2 * this.marginRadius, 2 * this.marginRadius ), 180, 90 );
				this.graphic.DrawArc( this.selectedBorderColor, new RectangleF( this.location.X, this.location.Y + this.size.Height - 2 * this.marginRadius - 1, 2 * this.marginRadius, 2 * this.marginRadius ), 90, 90 );
				this.graphic.DrawArc( this.selectedBorderColor, new RectangleF( this.location.X + this.size.Width - 2 * this.marginRadius, this.location.Y, 2 * this.marginRadius, 2 * this.marginRadius ), 270, 90 );
				this.graphic.DrawArc( this.selectedBorderColor, new RectangleF( this.location.X + this.size.Width - 2 * this.marginRadius, this.location.Y + this.size.Height - 2 * this.marginRadius - 1, 2 * this.marginRadius, 2 * this.marginRadius ), 0, 90 );
				this.graphic.DrawLine( this.selectedBorderColor, this.location.X + this.marginRadius, this.location.Y, this.location.X + this.size.Width - this.marginRadius + 1, this.location.Y );
				this.graphic.DrawLine( this.selectedBorderColor, this.location.X + this.marginRadius, this.location.Y + this.size.Height - 1, this.location.X + this.size.Width - this.marginRadius + 1, this.location.Y + this.size.Height - 1 );
				this.graphic.DrawLine( this.selectedBorderColor, this.location.X, this.location.Y + this.marginRadius, this.location.X, this.location.Y + this.size.Height - this.marginRadius );
				this.graphic.DrawLine( this.selectedBorderColor, this.location.X + this.size.Width, this.location.Y + this.marginRadius, this.location.X + this.size.Width, this.location.Y + this.size.Height - this.marginRadius );
			}	
		}
		
		private void PaintInfo( Graphics g )
		{
			if( this.sectionContent != null )
			{
				// The title is the section name, then the length formatted by
				// SectionManagerHandler.GetAlimentTextValue, then an ms suffix.
				string DrawText = this.sectionContent.Name + " (" + SectionManagerHandler.GetAlimentTextValue( this.sectionContent.Length, true ) + " ms)";
				// A title wider than the card minus 10 px (149 px at the default size) is
				// shortened and ends with an ellipsis.
				if( this.graphic.MeasureString( DrawText, this.stringFormat ).Width > this.size.Width - 10 )
				{
					DrawText = this.GetAbbreviationText( DrawText, this.size.Width - 10 );
				}
				if( this.sectionContent.IsMute == true )
				{
					// Only mute sections are checked against the maximum mute length, and those
					// over it are drawn in red.
					if( SectionManagerHandler.OverMaxMuteLength( this.sectionContent.Length ) == true )
					{
						this.graphic.DrawString( DrawText, this.stringFormat, this.errorCharacterColor, this.location.X + 5, this.location.Y + 2 );
					}
					else
					{
						this.graphic.DrawString( DrawText, this.stringFormat, this.characterColor, this.location.X + 5, this.location.Y + 2 );
					}
				}
				else
				{
					this.graphic.DrawString( DrawText, this.stringFormat, this.characterColor, this.location.X + 5, this.location.Y + 2 );
				}
				if( this.UsedDataRomSize > 0 )
				{
					// Sizes print as uppercase hexadecimal with no prefix, each followed by the
					// unit. For example, used 4096 and max 65536 with unit KB become "1000 KB /
					// 10000 KB".
					string DataRomSizeText = string.Format( "{0} " + this.DataRomSizeUnit + " / {1} " + this.DataRomSizeUnit, this.UsedDataRomSize.ToString( "X" ) , this.MaxDataRomSize.ToString( "X" ) );
					SizeF TextSize = this.graphic.MeasureString( DataRomSizeText, this.stringFormat );
					if( this.UsedDataRomSize <= this.MaxDataRomSize )
					{
						// The usage text is placed 4 px in from the right edge, with its bottom on
						// the card's bottom edge.
						this.graphic.DrawString( DataRomSizeText, this.stringFormat, this.characterColor, this.location.X + ( this.size.Width - TextSize.Width ) - 4, this.location.Y + ( this.size.Height - TextSize.Height ) );
					}
					else
					{
						this.graphic.DrawString( DataRomSizeText, this.stringFormat, this.errorCharacterColor, this.location.X + ( this.size.Width - TextSize.Width ) - 4, this.location.Y + ( this.size.Height - TextSize.Height ) );						
					}
				}
			}
		}
		
		/// <summary>
		/// Removes one character at a time from the end until the rest plus the width of "..." fits
		/// MaxWidth, then appends "...". Each step re-measures the whole string, so the cost grows
		/// with text length.
		/// </summary>
		private string GetAbbreviationText( string Text, float MaxWidth )
		{
			if( MaxWidth > 0 && this.graphic != null )
			{
				string DrawText = Text;
				string ExtentText = "...";
				SizeF ExtentTextSize = this.graphic.MeasureString( ExtentText, this.stringFormat );
				while( this.graphic.MeasureString( DrawText, this.stringFormat ).Width + ExtentTextSize.Width > MaxWidth )
				{
					// If even the ellipsis alone is too wide, trimming stops at an empty string
					// and the result is just "...".
					if( DrawText == "" )
					{
						break;
					}
					DrawText = DrawText.Remove( DrawText.Length - 1 );
				}
				DrawText += "...";
				return DrawText;
			}
			else
			{
				// With no Graphics or a width of zero or less, the text comes back unchanged,
				// without an ellipsis.
				return Text;
			}
		}
		
		/// <summary>
		/// Loop counters and layout values are kept as fields and overwritten on every
		/// content-section paint; between paints they hold the last paint's values.
		/// </summary>
		private int i ;
		private int j ;
		private double totalHeight;
		private double channelHeight;
		private double drawPixelPerHScaleValue;
		private double drawPixelPerVScaleValue;
		private double baseOffset;
		/// <summary>
		/// Blue pen created in the constructor. The preview request sets its own blue pen on
		/// ActionGraphicProperties.
		/// </summary>
		private Pen drawLineColor;
	}
}
