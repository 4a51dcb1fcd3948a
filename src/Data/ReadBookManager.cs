/*
 * Tracks each book id's reading progress and applies a book's rewards once reading completes.
 * BookData holds the counter and flags and resolves its Book definition from Game.Data on demand.
 * ReadBookManager is a dictionary of BookData keyed by id, serialized by MessagePack through
 * InheritableDictionaryFormatter. Books enter through GetBook, or implicitly when the indexer
 * reads an id that has a Book definition. ConfirmReading advances progress, while bookDatas and
 * HadNewBook report owned, visible, unfinished books and whether any is unwatched.
 */
using Fenratro.Data.Converter;
using MessagePack;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Fenratro.Data
{
    /// <summary>
    /// 書籍資料
    /// </summary>
    [Serializable]
    public class BookData : IBook
    {
        [IgnoreMember,JsonIgnore]
        public  IDataProvider Data => Game.Data;

        public string Id { get; set; }

        public bool IsWatch = false;

        private int _currentReadTime = 0;
        public int CurrentReadTime { get => _currentReadTime; set => _currentReadTime = value; }
        public bool IsReadFinish = false;

        /// <summary>
        /// Excluded from MessagePack and JSON, so the definition is resolved from Id again after
        /// loading.
        /// </summary>
        [IgnoreMember, JsonIgnore]
        private Book _item;
        [IgnoreMember, JsonIgnore, Flow.Filter]
        public Book Item
        {
            get
            {
                // A failed lookup is not cached, so each access retries until the definition
                // exists.
                if (_item == null)
                {
                    var item = Game.Data.Get<Book>(Id);
                    if (item == null) return null;
                    _item = item;
                }
                return _item;
            }
            set
            {
                _item = value;
            }
        }
        public void AddReadTime()
        {
            // Once finished, further calls change nothing, so rewards are granted at most once.
            if (IsReadFinish)
                return;
            _currentReadTime++;
            IsReadFinish = CheckReadFinish();
            // Example with MaxReadTime 3: the third call sets IsReadFinish and runs each
            // ReadEffect reward found in Data. Unknown reward ids are skipped.
            if(IsReadFinish && Item != null)
            {
                if(Item.ReadEffect == null)
                {
                    Debug.Log("書籍閱讀效果資料未填或有誤");
                    return;
                }
                for (int i = 0; i < Item.ReadEffect.Count; i++)
                {
                    var reward = Data.Get<Reward>(Item.ReadEffect[i]);
                    if (reward != null)
                        reward.GetValue();
                }
            }
           
        }

        public bool CheckReadFinish()
        {
            if (Item == null) return false;
            return _currentReadTime >= Item.MaxReadTime;
        }

        public  bool GetReadFinish()
        {
            if (Item == null) return false;
            return IsReadFinish;
        }

    }
    /// <summary>
    /// 閱讀書管理
    /// </summary>
    [MessagePackFormatter(typeof(InheritableDictionaryFormatter<string, BookData, ReadBookManager>))]
    public class ReadBookManager : Utility.InheritableDictionary<string, BookData>
    {
        [IgnoreMember, JsonIgnore]
        public UI.UIManager UI => Game.UI;

        [IgnoreMember, JsonIgnore]
        public IDataProvider Data => Game.Data;

        /// <summary>
        /// Public parameterless constructor required by the formatter's new() constraint.
        /// </summary>
        public ReadBookManager()
        {
        }

        public override BookData this[string id]
        {
            get
            {
                // Reading an unknown id registers a new BookData for it when a Book definition
                // exists, and throws otherwise.
                if (!ContainsKey(id))
                {
                    var book = Data.Get<Book>(id);
                    if (book == null)
                    {
                        throw new Exception(string.Format("請檢查{0}.txt 是否有該ID : {1}", nameof(BookData), id));
                    }
                    try
                    {
                        var item = new BookData() { Id = id };
                        Add(id, item);
                    }
                    catch (Exception e)
                    {
                        throw new Exception(string.Format("找不到或讀取錯誤，{0} ID = {1} , 其他資訊: {2}", nameof(CharacterInfo), id, e));
                    }
                }
                return base[id];
            }
            set
            {
                // Assigning null removes an existing entry; assigning a value replaces it.
                if (ContainsKey(id) && base[id] != null)
                {
                    Remove(id);
                }

                if (value != null)
                {
                    Add(id, value);
                }
            }
        }

        public void GetBook(string[] id)
        {
            for (int i = 0; i < id.Length; i++)
            {
                GetBook(id[i]);
            }
        }
        /// <summary>
        /// 獲得書籍還沒被閱讀
        /// </summary>
        public void GetBook(string id)
        {
            // The lock makes the contains-check and the Add one step. A duplicate id is logged and
            // ignored, and no Book definition is checked here.
            lock (this)
            {
                if (ContainsKey(id))
                {
                    Logger.Log(string.Format("已經給過ID:{0}的書籍, 請檢查在哪裡給過了", id));
                    return;
                }
                BookData book = new BookData()
                {
                    Id = id
                };
              
                Add(id, book);
            }
        }

        public void Watch(string Id)
        {
            var item = this[Id];
            if (item != null)
                item.IsWatch = true;
        }

        public bool HadNewBook()
        {
            // Counts listed books whose entry is unwatched. Because bookDatas drops finished and
            // hidden books, those never count as new.
            var list = bookDatas().Where(x => !this[x.Id].IsWatch).ToList();
            var count = list.Count();
            if (count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 獲得還沒被閱讀完的書籍
        /// </summary>
        public List<Book> bookDatas()
        {
            var datas = Data.Get<Book>();
            var books = datas.Where(x => this.ContainsKey(x.Key)).Select(x => x.Value);
            // Keeps owned Book definitions whose ShowCondition is absent or evaluates to true,
            // then drops finished ones.
            return books.Where(x=>x.ShowCondition==null || x.ShowCondition.GetValue<bool>()).Where(x => !CheckBook(x.Id)).ToList();   
        }

        /// <summary>
        /// 完成書的閱讀返回true
        /// </summary>
        private bool CheckBook(string _id)
        {
            return this[_id].GetReadFinish();
        }
        /// <summary>
        /// 確認是否達到閱讀時間
        /// </summary>
        public bool ConfirmReading(string _id)
        {
            // The indexer may create the entry here; one read step is added and the resulting
            // finished state is returned.
            var bookData = this[_id];
            bookData.Id = _id;
            bookData.AddReadTime();
             
            return bookData.CheckReadFinish();
        }
        /// <summary>
        /// 打開開始閱讀介面
        /// </summary>
        public UI.UIReading OpenUIReading()
        {
            return UI.Open<UI.UIReading>();
        }

    }
}
