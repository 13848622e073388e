/*
 * Holds the settings of one effect step in a sequence: its effect type, picture, timing, motion
 * options and a per-step LED map. Each setter ignores an unchanged value, clamps numbers to limits
 * set by the chip, resolution and picture, and reports a real change through the owning DataItem.
 * Timing setters then ask the ActionService to recompute times. Chip and resolution changes
 * reassign the timing values to themselves so their setters clamp them again. Events from the
 * current picture are passed on as OnVixenChanged.
 */
using System;
using GalaSoft.MvvmLight;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Files.CSV;
using Quaneno.QFan.Wpf.Model;

namespace Quaneno.QFan.Wpf.Core
{
	public class ActionItem
	{
		private ActionType _ActionType;
		private Service.Picture _Graphic;
		private DirectionType _Direction;
		private FlowingEffectType _FlowingEffect;
		private RotationEffectType _RotationEffect;
		private bool _Invert;
		private float _frequency = 4;
		private float _Speed = 4;
		private float _duration = 1;
		public float MIN_STEP_DURATION => 0.1f;
		public float MAX_STEP_DURATION => 20;
		private float _StepDuration = 1;

		public int MIN_STEP => 1;
		public int MAX_STEP => 256;
		private int _Step = 1;
		private float _VixenDuration = 1f;

		public ActionItem(DataItem data)
		{
			// Data must be set first, because PicService and ActService read through it, including
			// in the subscription below.
			this.Data = data;
			// Reassigning a property to itself runs its setter again. A value outside the new
			// chip's limits is clamped, and if it moved the project is flagged and timing
			// recomputed. Listeners then get the new maximum.
			this.Data.OnChipChanged += e =>
			{
				this.Duration = this.Duration;
				this.VixenDuration = this.VixenDuration;
				this.MaxDurationChanged?.Invoke(this.MAX_DURATION);
				this.Speed = this.Speed;
			};
			// A resolution change moves MAX_FREQUENCY and MAX_DURATION, so the timing values go
			// back through their setters the same way.
			this.PicService.OnResolutionChanged += e =>
			{
				Speed = Speed;
				Duration = Duration;
				VixenDuration = VixenDuration;
				MaxDurationChanged?.Invoke(this.MAX_DURATION);
			};
			// Created before any caller can reach it, so toggling a step LED flags the project.
			this.ControlMap = new ControlBitMap();
			this.ControlMap.Changed += obj => { RaiseChanged(); };
			// A new item starts on the service's current picture. It is set through the setter so
			// the picture's Vixen events are passed on.
			if (data.PicService.Count > 0 && data.PicService.CurrentPicture != null)
			{
				this.Graphic = data.PicService.CurrentPicture;
			}
		}

		private DataItem Data { get; }
		private PictureService PicService => this.Data.PicService;
		private ActionService ActService => this.Data.ActionService;

		public event Action<VixenResult> OnVixenChanged;
		public event Action<float> MaxDurationChanged;
		private void RaiseChanged()
		{
			this.Data.RaiseProjectChange();
		}
		public ActionType ActionType
		{
			get => this._ActionType;
			set
			{
				if (this._ActionType != value)
				{
					this._ActionType = value;
					this.RaiseChanged();
				}
			}
		}
		public Service.Picture Graphic
		{
			get => this._Graphic;
			set
			{
				// Comparing references means that reassigning the same picture keeps its single
				// subscription. The old picture is unsubscribed first, so its events stop reaching
				// this item.
				if (!object.ReferenceEquals(this._Graphic, value))
				{
					if (this._Graphic != null)
					{
						this._Graphic.OnVixenChanged -= RaiseOnVixenChangedEvent;
					}
					this._Graphic = value;
					this.RaiseChanged();
					if (this._Graphic != null)
					{
						this._Graphic.OnVixenChanged += RaiseOnVixenChangedEvent;
					}
				}
			}
		}

		private void RaiseOnVixenChangedEvent(VixenResult result)
		{
			this.OnVixenChanged?.Invoke(result);
		}

		/// <summary>
		/// Resolution 256 allows 30, other resolutions 15.
		/// </summary>
		public float MAX_FREQUENCY => this.PicService.Resolution == 256 ? 30 : 15;
		public float MIN_FREQUENCY => 0.1f;
		/// <summary>
		/// Clamped between MIN_FREQUENCY and MAX_FREQUENCY; for example, at resolution 128 a value
		/// of 20 is stored as 15.
		/// </summary>
		public float Frequency
		{
			get => this._frequency;
			set
			{
				if (value < this.MIN_FREQUENCY)
				{
					value = this.MIN_FREQUENCY;
				}
				if (value > this.MAX_FREQUENCY)
				{
					value = this.MAX_FREQUENCY;
				}
				if (this._frequency != value)
				{
					this._frequency = value;
					this.RaiseChanged();
				}
			}
		}
		public float MAX_SPEED => 25;
		public float MIN_SPEED => 0.01f;
		public float Increment_SPEED => 0.01f;
		/// <summary>
		/// Clamped between 0.01 and 25; for example, 30 becomes 25 and 0 becomes 0.01.
		/// </summary>
		public float Speed
		{
			get => this._Speed;
			set
			{
				if (value > this.MAX_SPEED)
				{
					value = this.MAX_SPEED;
				}
				if (value < this.MIN_SPEED)
				{
					value = this.MIN_SPEED;
				}
				if (this._Speed != value)
				{
					this._Speed = value;
					this.RaiseChanged();
				}
			}
		}

		/// <summary>
		/// At resolution 128 the limit is 120. Otherwise the chip supplies it, and 240 applies when
		/// there is no DataItem.
		/// </summary>
		public float MAX_DURATION => this.Data == null ? 240 : this.PicService.Resolution == 128 ? 120 : this.Data.Chip.MAX_DURATION;

		/// <summary>
		/// Reads Graphic.PictureFile when a graphic is set; with no graphic the lower bound is 0.1.
		/// </summary>
		public float MIN_DUARTION => this.Graphic != null && !this.Graphic.PictureFile && this.Data != null ? this.Data.Chip.MIN_DUARTION_Vixen : 0.1f;
		/// <summary>
		/// The lower bound is applied before the upper one, so if MIN_DUARTION ever exceeded
		/// MAX_DURATION the maximum would win. For example, 0.05 with no picture becomes 0.1. A
		/// change flags the project and then recomputes timing.
		/// </summary>
		public float Duration
		{
			get => this._duration;
			set
			{
				if (value < this.MIN_DUARTION)
				{
					value = this.MIN_DUARTION;
				}
				if (value > this.MAX_DURATION)
				{
					value = this.MAX_DURATION;
				}
				if (this._duration != value)
				{
					this._duration = value;
					this.RaiseChanged();
					this.ActService.CalculateTime();
				}
			}
		}
		/// <summary>
		/// Bounded below by MIN_STEP_DURATION (0.1) and above by MAX_DURATION. A change recomputes
		/// timing.
		/// </summary>
		public float StepDuration
		{
			get => this._StepDuration;
			set
			{
				if (value < this.MIN_STEP_DURATION)
				{
					value = this.MIN_STEP_DURATION;
				}
				if (value > this.MAX_DURATION)
				{
					value = this.MAX_DURATION;
				}
				if (this._StepDuration != value)
				{
					this._StepDuration = value;
					this.RaiseChanged();
					this.ActService.CalculateTime();
				}
			}
		}
		/// <summary>
		/// Stored as given; a change flags the project and recomputes timing.
		/// </summary>
		public int Step
		{
			get => this._Step;
			set
			{
				if (this._Step != value)
				{
					this._Step = value;
					this.RaiseChanged();
					this.ActService.CalculateTime();
				}
			}
		}
		public DirectionType Direction
		{
			get => this._Direction;
			set
			{
				if (this._Direction != value)
				{
					this._Direction = value;
					this.RaiseChanged();
				}
			}
		}
		public FlowingEffectType FlowingEffect
		{
			get => this._FlowingEffect;
			set
			{
				if (this._FlowingEffect != value)
				{
					this._FlowingEffect = value;
					this.RaiseChanged();
				}
			}
		}
		public RotationEffectType RotationEffect
		{
			get => this._RotationEffect;
			set
			{
				if (this._RotationEffect != value)
				{
					this._RotationEffect = value;
					this.RaiseChanged();
				}
			}
		}
		public ControlBitMap ControlMap { get; }

		public bool Invert
		{
			get => this._Invert;
			set
			{
				if (this._Invert != value)
				{
					this._Invert = value;
					this.RaiseChanged();
				}
			}
		}

		/// <summary>
		/// Has the same bounds as Duration but is kept separately.
		/// </summary>
		public float VixenDuration
		{
			get => this._VixenDuration;
			set
			{
				if (value < this.MIN_DUARTION)
				{
					value = this.MIN_DUARTION;
				}
				if (value > this.MAX_DURATION)
				{
					value = this.MAX_DURATION;
				}
				if (this._VixenDuration != value)
				{
					this._VixenDuration = value;
					this.RaiseChanged();
					this.ActService.CalculateTime();
				}
			}
		}

		/// <summary>
		/// Builds a copy bound to the same DataItem. The initializer runs each setter in order, so
		/// every value is clamped again against the current limits. Graphic comes before the
		/// durations, so MIN_DUARTION already sees the copied picture. Step points are cloned and
		/// added straight to the list, which raises no Changed event.
		/// </summary>
		public ActionItem Clone()
		{
			ActionItem newAction = new ActionItem(this.Data)
			{
				ActionType = this.ActionType,
				Graphic = this.Graphic,
				Duration = this.Duration,
				VixenDuration = this.VixenDuration,
				Frequency = this.Frequency,
				Speed = this.Speed,
				StepDuration = this.StepDuration,
				Step = this.Step,
				Direction = this.Direction,
				FlowingEffect = this.FlowingEffect,
				RotationEffect = this.RotationEffect,
				Invert = this.Invert
			};
			foreach (var p in this.ControlMap.LightPoint)
			{
				newAction.ControlMap.LightPoint.Add(p.Clone());
			}
			return newAction;
		}
	}
}
