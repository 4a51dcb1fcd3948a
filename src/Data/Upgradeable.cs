/*
 * Tracks a level and experience value that rise along a quadratic curve. The experience needed to
 * finish level L is expPow2·L² + expPow1·L + expPow0. AddExp moves experience across level
 * boundaries in both directions and calls the OnLevelUp and OnLevelDown hooks. Every change raises
 * PropertyChanged, and changes that shift the threshold also raise it for MaxExp.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

using Fenratro.Data;
using Fenratro.Flow;

namespace Fenratro.Data
{
	[Serializable]
	public class Upgradeable : INotifyPropertyChanged, IUpgradable
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// _level is protected, so subclasses can read it directly. OnLevelUp and OnLevelDown are
		/// passed _level after the setter has applied its clamp.
		/// </summary>
		protected int _level;
		private int _maxLevel;
		private int _exp;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int pow2;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int pow1;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int pow0;

		[DisplayName("目前等級")]
		public int Level {
			get {
				return _level;
			}
			set {
				if ( _level == value )
					return;
				_level = value;
				// MaxExp is computed from _level, so it is announced alongside Level.
				OnPropertyChanged("MaxExp");
				OnPropertyChanged("Level");
				// With MaxLevel at 0 or below, there is no cap.
				if ( _level >= MaxLevel && MaxLevel > 0 ) {
					_level = MaxLevel;
					OnPropertyChanged("MaxExp");
					OnPropertyChanged("Level");
				}
			}
		}

		[DisplayName("最大等級")]
		public int MaxLevel {
			get { return _maxLevel; }
			set {
				if ( _maxLevel != value ) {
					_maxLevel = value;
					OnPropertyChanged("MaxExp");
					OnPropertyChanged("MaxLevel");
				}
			}
		}
		
		[DisplayName("目前經驗值")]
		public int Exp {
			get { return _exp; }
			set {
				if ( _exp != value ) {
					_exp = value;
					OnPropertyChanged("Exp");
				}
			}
		}

		[Filter]
		public int MaxExp {
			get {
				return GetMaxExpByLevel( _level );
			}
		}

		[Filter]
		public virtual int expPow2 {
			get { return pow2; }
			protected set {
				if ( pow2 == value )
					return;
				pow2 = value;
				OnPropertyChanged("MaxExp");
				OnPropertyChanged("expPow2");
			}
		}

		[Filter]
		public virtual int expPow1 {
			get { return pow1; }
			protected set {
				if ( pow1 == value )
					return;
				pow1 = value;
				OnPropertyChanged("MaxExp");
				OnPropertyChanged("expPow1");
			}
		}

		[Filter]
		public virtual int expPow0 {
			get { return pow0; }
			protected set {
				if ( pow0 == value )
					return;
				pow0 = value;
				OnPropertyChanged("MaxExp");
				OnPropertyChanged("expPow0");
			}
		}

		/// <summary>
		/// This constructor leaves MaxLevel at 0, so GetMaxExpByLevel returns 0 for every level
		/// until MaxLevel is set.
		/// </summary>
		public Upgradeable() { }

		public Upgradeable( int currentlevel = 1, int currentExp = 0, int maxlevel = 100, int pow2 = 1, int pow1 = 5, int pow0 = 50 )
		{
			Exp = currentExp;
			MaxLevel = maxlevel;
			expPow1 = pow1;
			expPow2 = pow2;
			expPow0 = pow0;
			// Level is assigned last, so the clamp and MaxExp already see the final MaxLevel and
			// coefficients.
			Level = currentlevel;
		}

		public virtual int GetMaxExpByLevel( int level )
		{
			int value = 0;
			// Levels outside 1..MaxLevel yield 0. With the defaults 1, 5 and 50, level 3 needs 9 +
			// 15 + 50 = 74.
			if ( level > 0 && level <= MaxLevel ) {
				value = (int)( ( expPow2 * Math.Pow( level, 2 ) ) + ( expPow1 * level ) + expPow0 );
			}
			return value;
		}

		public virtual void AddExp( int count )
		{
			int currentExp = Exp + count;
			//加完經驗值後依然小於此等級升級經驗值
			if ( currentExp < MaxExp && currentExp >= 0 ) {
				Exp = currentExp;
			}
			//加完經驗值後超過此等級升級經驗值
			//執行升級並且換算經驗值至下一等級
			else if ( currentExp >= MaxExp ) {
				// Example with the defaults: at level 1 with Exp 50, adding 10 gives 60, which is
				// at least 56. The loop subtracts 56, leaving 4 at level 2, whose threshold is 64,
				// so Exp ends at 4.
				while ( currentExp >= MaxExp && MaxExp > 0 && ( MaxLevel <= 0 || _level < MaxLevel ) ) {
					currentExp -= MaxExp;
					Level += 1;
					OnLevelUp(_level);
				}
				Exp = currentExp;
			}
			else if ( currentExp < 0 ) {
				while ( currentExp < 0) {
					if (Level > 1)
					{
						Level--;
						OnLevelDown(_level);
						// The deficit is taken from the lower level's threshold. At level 2 with
						// Exp 4, adding -10 gives -6, so the level drops to 1 and Exp becomes 56 -
						// 6 = 50. At level 1, the value is floored at Exp 0 instead.
						currentExp = MaxExp + currentExp;
					}
					else {
						Level = 1;
						currentExp = 0;
					}
				}
				Exp = currentExp;
			}
		}

		/// <summary>
		/// Sets the level and resets Exp to 0 without calling OnLevelUp or OnLevelDown.
		/// </summary>
		public void SetLevel(int level)
		{
			Level = level;
			Exp = 0;
		}

		public virtual void OnLevelUp( int level ) { }
		public virtual void OnLevelDown(int level) { }

		public virtual void OnPropertyChanged( string propertyName ) => PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
	}
}
