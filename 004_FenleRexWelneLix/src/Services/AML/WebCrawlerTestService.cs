/*
 * Collects news items and name-list matches for a search keyword into a caller-supplied list of
 * AMLNewsDataModel objects, flagging items whose text mentions crime-related terms. Each news
 * FillFrom method fetches one search address through URLRequest. It then either picks result
 * blocks out of the returned HTML with XPath and GetNodeText, or deserializes a JSON response,
 * fills one item per result, runs MarkNegative on it and appends it. The list-lookup FillFrom
 * methods query Oracle tables and add profile items marked IsPEP. GetCrawlerData runs the JSON
 * article search and then, for each result, has ExecuteQuery store the next serial number in the
 * MaxID field before inserting a search-history row with it, so that SELECT must precede each
 * insert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Http;
using System.Xml.XPath;
using Newtonsoft.Json;
using HtmlAgilityPack;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.AML;
using Oracle.ManagedDataAccess.Client;
using System.Linq;

namespace FenleRex.WelneLix.Services.AML
{
    /// <summary>
    /// Holds one piece of instance state, MaxID, written by ExecuteQuery and read by
    /// GetCrawlerData; every other method works only on its arguments and locals.
    /// </summary>
    public class WebCrawlerTestService
    {

        /// <summary>
        /// Appends the keyword to a search address, fetches the page and turns each matching result
        /// block into one item; if the fetch fails or returns nothing, the list is left as it was.
        /// </summary>
        public void FillFromBBCNews(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();

           string QueryString = "https://www.bbc.co.uk/search?q=" + keyword;

            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                // SelectNodes returns null rather than an empty collection when nothing matches,
                // so the ?? fallback makes a page with no results add zero items instead of
                // throwing. The @class= test needs the whole class attribute to equal this string,
                // including word order and spacing.
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[@class='ssrcss-tq7xfh-PromoContent e1f5wbog7']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    // Each field comes from the first descendant, searched depth first, whose
                    // class attribute equals the given string; a missing element yields an empty
                    // string, which MarkNegative can still read.
                    model.Headline = GetNodeText(Node, "ssrcss-6arcww-PromoHeadline e1f5wbog4");
                    model.Content = GetNodeText(Node, "ssrcss-1q0x1qg-Paragraph eq5iqo00");
                    model.Author = "";
                    model.PublishDate = GetNodeText(Node, "ssrcss-8g95ls-MetadataSnippet ecn1o5v2");
                    // MarkNegative reads only Headline and Content, so running it before
                    // SourceName and SourceUrl are set gives the same flag.
                    MarkNegative(model);
                    model.SourceName = "BBC";
                    model.SourceUrl = "https://www.bbc.co.uk/";
                    // The caller's list is only appended to, never cleared, so calling several
                    // FillFrom methods with one list merges their results in call order.
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Queries a JSON search endpoint rather than an HTML page: size=10 asks for at most ten
        /// hits, restricted to the listed sections, and each entry of result becomes one item.
        /// </summary>
        public void FillFromCNNNews(List<AMLNewsDataModel> list, string keyword)
        {

            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://search.api.cnn.com/content?size=10&q=" + keyword + "&sections=us,politics,world,opinion,health";

            string responselist = URLRequest(QueryString);
            if (!string.IsNullOrEmpty(responselist))
            {
                var objResponse = JsonConvert.DeserializeObject<CNNNewsModel>(responselist);

                doc.LoadHtml(responselist);
                // Each deserialized entry maps straight onto the item: headline to Headline, body
                // to Content and lastModifiedDate to PublishDate.
                foreach (var item in objResponse.result)
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = item.headline;
                    model.Content = item.body;
                    model.Author = "";
                    model.SourceName = "CNN";
                    model.SourceUrl = "https://edition.cnn.com/";
                    model.PublishDate = item.lastModifiedDate;
                    // MarkNegative calls ToLower on Headline and Content, so both values taken
                    // from the JSON entry must be non-null when it runs.
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Everything after '#' in this address is a URL fragment, which HttpWebRequest does not
        /// send, so the server receives only the q parameter. Result blocks are read with the same
        /// title and snippet classes used by several other methods here.
        /// </summary>
        public void FillFromMSNBC(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://www.msnbc.com/search/?q=" + keyword + "#gsc.tab=0&gsc.q=" + keyword + "&gsc.page=1";

            string responselist = URLRequest(QueryString);
            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[@class='gsc-webResult gsc-result']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "gs-title");
                    model.Content = GetNodeText(Node, "gs-bidi-start-align gs-snippet");
                    model.Author = "";
                    model.PublishDate = "";
                    model.SourceName = "MSNBC";
                    model.SourceUrl = "https://www.msnbc.com/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Puts the keyword in the path as a topic segment instead of a query parameter, and reads
        /// PublishDate from each block's date element.
        /// </summary>
        public void FillFromTIMESOFINDIA(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://timesofindia.indiatimes.com/topic/" + keyword;
            string responselist = URLRequest(QueryString);
            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[@class='Mc7GB']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "EW1Mb _3v379");
                    model.Content = GetNodeText(Node, "itdvH _3v379");
                    model.Author = "";
                    model.PublishDate = GetNodeText(Node, "hVLK8");
                    model.SourceName = "Times of India";
                    model.SourceUrl = "https://timesofindia.indiatimes.com/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Follows the shared title-and-snippet pattern: the title element's text becomes Headline,
        /// the snippet text becomes Content, and author and date stay empty.
        /// </summary>
        [STAThread]
        public void FillFromTheNews(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://www.thenews.com.pk/search1?q=" + keyword;
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[@class='gsc-webResult gsc-result']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "gs-title");
                    model.Content = GetNodeText(Node, "gs-bidi-start-align gs-snippet");
                    model.Author = "";
                    model.PublishDate = "";
                    model.SourceName = "The News";
                    model.SourceUrl = "https://www.thenews.com.pk/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Sends the keyword as q alongside fixed cx, cof and ie parameters, then reads result
        /// blocks with the shared title and snippet classes.
        /// </summary>
        public void FillFromDailyPakistan(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://en.dailypakistan.com.pk/?cx=YOUR_SEARCH_ENGINE_ID&cof=FORID%3A10&ie=UTF-8&q=" + keyword;
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[@class='gsc-webResult gsc-result']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "gs-title");
                    model.Content = GetNodeText(Node, "gs-bidi-start-align gs-snippet");
                    model.Author = "";
                    model.PublishDate = "";
                    model.SourceName = "Daily Pakistan";
                    model.SourceUrl = "https://en.dailypakistan.com.pk/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Searches with the keyword as q and extracts the shared title and snippet classes; a
        /// block lacking either element still produces an item with empty text for that field.
        /// </summary>
        public void FillFromExpress(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://tribune.com.pk/search?q=" + keyword;
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[@class='gsc-webResult gsc-result']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "gs-title");
                    model.Content = GetNodeText(Node, "gs-bidi-start-align gs-snippet");
                    model.Author = "";
                    model.PublishDate = "";
                    model.SourceName = "Express Tribune";
                    model.SourceUrl = "https://tribune.com.pk/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Matches result blocks only when the class attribute equals the full string below word
        /// for word. The headline is taken from the category element and the content from the title
        /// element.
        /// </summary>
        public void FillFromTheFrontier(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://thefrontierpost.com/?s=" + keyword;
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[@class='vce-post vce-lay-d post-429772 post type-post status-publish format-standard has-post-thumbnail hentry category-pakistan']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "meta-category");
                    model.Content = GetNodeText(Node, "entry-title");
                    model.Author = "";
                    model.PublishDate = "";
                    model.SourceName = "The Frontier Post";
                    model.SourceUrl = "https://thefrontierpost.com/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Uses contains() on the class attribute, a plain substring test rather than a class-token
        /// test, so a div with class 'td_module_16 td_module_wrap' counts. Headline, excerpt and
        /// meta info each come from their own element.
        /// </summary>
        public void FillFromPakistanObserver(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://pakobserver.net/?s=" + keyword;
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[contains(@class, 'td_module_16')]") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "entry-title td-module-title");
                    model.Content = GetNodeText(Node, "td-excerpt");
                    model.Author = "";
                    model.PublishDate = GetNodeText(Node, "td-module-meta-info");
                    model.SourceName = "Pakistan Observer";
                    model.SourceUrl = "https://pakobserver.net/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Reads only a headline and a date; Content is set to an empty string, so MarkNegative can
        /// still lowercase it and only the headline decides the flag.
        /// </summary>
        public void FillFromFinancialDaily(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://thefinancialdaily.com/?s=" + keyword;
            string responselist = URLRequest(QueryString);


            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[contains(@class, 'td_module_mob_1 td_module_wrap td-animation-stack')]") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "entry-title td-module-title");
                    model.Content = "";
                    model.Author = "";
                    model.PublishDate = GetNodeText(Node, "entry-date updated td-module-date");
                    model.SourceName = "The Financial Daily";
                    model.SourceUrl = "https://thefinancialdaily.com/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Selects the same td_module_16 family as FillFromPakistanObserver but requires the longer
        /// class substring, and takes the date from the entry-date element instead of the meta-info
        /// block.
        /// </summary>
        public void FillFromPakistanToday(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://www.pakistantoday.com.pk/?s=" + keyword;
            string responselist = URLRequest(QueryString);


            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[contains(@class, 'td_module_16 td_module_wrap td-animation-stack')]") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "entry-title td-module-title");
                    model.Content = GetNodeText(Node, "td-excerpt");
                    model.Author = "";
                    model.PublishDate = GetNodeText(Node, "entry-date updated td-module-date");
                    model.SourceName = "Pakistan Today";
                    model.SourceUrl = "https://www.pakistantoday.com.pk/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Like the other title-and-snippet methods, except the block is found with contains(), so
        /// extra classes on the div do not stop the match.
        /// </summary>
        public void FillFromdailytime(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://dailytimes.com.pk/search/?q=" + keyword;
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[contains(@class, 'gsc-webResult gsc-result')]") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "gs-title");
                    model.Content = GetNodeText(Node, "gs-bidi-start-align gs-snippet");
                    model.Author = "";
                    model.PublishDate = "";
                    model.SourceName = "Daily Times";
                    model.SourceUrl = "https://dailytimes.com.pk/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Puts the keyword in the path and selects article elements, not divs, whose class
        /// contains the long string; the '#' inside that string is part of the class text, not a
        /// URL fragment.
        /// </summary>
        public void FillFromALJAZEERA(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://www.aljazeera.com/search/" + keyword;
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//article[contains(@class, 'gc u-clickable-card gc--type-customsearch#result gc--list gc--with-image')]") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "gc__title");
                    model.Content = GetNodeText(Node, "gc__excerpt");
                    model.Author = "";
                    model.PublishDate = "";
                    model.SourceName = "Al-Jazeera";
                    model.SourceUrl = "https://www.aljazeera.com/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// One of four HTML sources that fill Author, taken from the byline element; all four text
        /// fields come from GetNodeText with exact class strings.
        /// </summary>
        public void FillFromWashingtonPost(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://www.washingtonpost.com/search/?query=" + keyword;
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//article[contains(@class, 'single-result mt-sm pb-sm')]") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "font-md font--magazine-headline font-bold mb-sm black");
                    model.Content = GetNodeText(Node, "font-body font-light font-xxs antialiased gray-dark lh-1 mt-sm mb-sm");
                    model.Author = GetNodeText(Node, "dib font-xxs");
                    model.PublishDate = GetNodeText(Node, "flex nowrap font-light gray-dark italic font-xxxxs");
                    model.SourceName = "Washington Post";
                    model.SourceUrl = "https://www.washingtonpost.com/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Selects li elements with one exact class and reads headline, summary, byline and date
        /// from their own exact classes; if one of those classes is absent, that field becomes
        /// empty rather than failing.
        /// </summary>
        public void FillFromNYTimes(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://www.nytimes.com/search?query=" + keyword;
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//li[@class='css-1l4w6pd']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "css-2fgx4k");
                    model.Content = GetNodeText(Node, "css-16nhkrn");
                    model.Author = GetNodeText(Node, "css-15w69y9");
                    model.PublishDate = GetNodeText(Node, "css-17ubb9w");
                    model.SourceName = "New York Times";
                    model.SourceUrl = "https://www.nytimes.com/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Takes headline and date only; Content stays empty, so MarkNegative judges these items on
        /// the headline alone.
        /// </summary>
        public void FillFromReuters(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://www.reuters.com/site-search/?query=" + keyword;
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//li[@class='search-results__item__2oqiX']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "text__text__1FZLe text__dark-grey__3Ml43 text__medium__1kbOh text__heading_6__1qUJ5 heading__base__2T28j heading__heading_6__RtD9P media-story-card__heading__eqhp9");
                    model.Content = "";
                    model.Author = "";
                    model.PublishDate = GetNodeText(Node, "text__text__1FZLe text__inherit-color__3208F text__regular__2N1Xr text__extra_small__1Mw6v body__base__22dCE body__extra_small_body__3QTYe media-story-card__time__2i9EK");
                    model.SourceName = "Reuters";
                    model.SourceUrl = "https://www.reuters.com/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Reads headline, summary, authors and date from each story block, matching every class
        /// attribute exactly.
        /// </summary>
        public void FillFrombloomberg(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://www.bloomberg.com/search?query=" + keyword;
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[@class='storyItem__4d5aa17d67']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "headline__96ba1917df");
                    model.Content = GetNodeText(Node, "summary__f7259c7b77");
                    model.Author = GetNodeText(Node, "authors__6cb4938db4");
                    model.PublishDate = GetNodeText(Node, "publishedAt__aa20732e3f");
                    model.SourceName = "Bloomberg";
                    model.SourceUrl = "https://www.bloomberg.com/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        public void FillFromhuffpost(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://www.huffpost.com/search?keywords=" + keyword + "&sortBy=recency&sortOrder=desc";
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[@class='card  js-card']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "card__headline__text");
                    model.Content = GetNodeText(Node, "card__link");
                    model.Author = GetNodeText(Node, "author-list author-list--card");
                    model.PublishDate = "";
                    model.SourceName = "Huffungton Post";
                    model.SourceUrl = "https://www.huffpost.com/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Another title-and-snippet source; its items differ from the others of this kind only in
        /// SourceName and SourceUrl.
        /// </summary>
        public void FillFrombusinessrecorder(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://www.brecorder.com/search?q=" + keyword;
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[@class='gsc-webResult gsc-result']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "gs-title");
                    model.Content = GetNodeText(Node, "gs-bidi-start-align gs-snippet");
                    model.Author = "";
                    model.PublishDate = "";
                    model.SourceName = "Business Recorder";
                    model.SourceUrl = "https://www.brecorder.com/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// The keyword appears twice, as s in the query and as gsc.q in the fragment; only the part
        /// before '#' goes out with the request.
        /// </summary>
        public void FillFromNation(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://nation.com.pk/?s=" + keyword + "#gsc.tab=0&gsc.q=" + keyword + "&gsc.sort=date";
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[@class='gsc-webResult gsc-result']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "gs-title");
                    model.Content = GetNodeText(Node, "gs-bidi-start-align gs-snippet");
                    model.Author = "";
                    model.PublishDate = "";
                    model.SourceName = "The Nation";
                    model.SourceUrl = "https://nation.com.pk/";
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Each grid div becomes one item; MarkNegative runs before the source fields are set,
        /// which does not change the flag because it reads only Headline and Content.
        /// </summary>
        public void FillFromtransparency(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://www.transparency.org/en/search?query=" + keyword;
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[@class='grid lg:grid-columns-4 grid-gap-8']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "font-bold text-base mb-2");
                    model.Content = GetNodeText(Node, "text-sm");
                    model.Author = "";
                    model.PublishDate = GetNodeText(Node, "text-xs mb-4 text-light-grey-700");
                    MarkNegative(model);
                    model.SourceName = "Transparency International";
                    model.SourceUrl = "https://www.transparency.org/";
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Wraps the keyword in literal single quotes inside the query value, and takes SourceUrl
        /// from each result's url element instead of a fixed address.
        /// </summary>
        public void FillFromsecgov(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string QueryString = "https://secsearch.sec.gov/search?affiliate=secsearch&sort_by=&query='" + keyword + "'";
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                doc.LoadHtml(responselist);
                foreach (var Node in doc.DocumentNode.SelectNodes("//div[@class='content-block-item result']") ?? Enumerable.Empty<HtmlNode>())
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = GetNodeText(Node, "title");
                    model.Content = GetNodeText(Node, "description");
                    model.Author = "";
                    model.PublishDate = "";
                    MarkNegative(model);
                    model.SourceName = "Alrelix Invest";
                    model.SourceUrl = GetNodeText(Node, "url");
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// Builds the address with the keyword between single quotes, then Replace turns every
        /// single quote into a space, including any inside the keyword; for the keyword acme the
        /// query ends with query= acme followed by a space.
        /// </summary>
        public void FillFromsalaamgateway(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            string RawQueryString = "https://salaamgateway.com/api/search?page=1&query='" + keyword + "'";
            string QueryString = RawQueryString.Replace("'", " ");
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                // Each entry of data supplies title, link and date; Content stays empty, so only
                // the title feeds MarkNegative.
                var objResponse = JsonConvert.DeserializeObject<SalamGateWayModel>(responselist);

                doc.LoadHtml(responselist);
                foreach (var item in objResponse.data)
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = item.title;
                    model.Content = "";
                    model.Author = "";
                    model.SourceName = "Salaam Gateway";
                    model.SourceUrl = item.link;
                    model.PublishDate = item.date;
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }

        /// <summary>
        /// The one source GetCrawlerData calls: a JSON article search whose result.articles entries
        /// each become an item with title, description and published_time.
        /// </summary>
        public void FillFromReuters2(List<AMLNewsDataModel> list, string keyword)
        {
            HtmlDocument doc = new HtmlDocument();
            // The keyword goes inside a URL-encoded JSON object wrapped in single quotes. The
            // query asks for the first 10 articles (offset 0, size 10), newest first by
            // display_date.
            // The search address is the setting aml_news_search_url (Web.config), else Reuters' own.
            string searchUrl = System.Configuration.ConfigurationManager.AppSettings["aml_news_search_url"] ?? "https://www.reuters.com/pf/api/v3/content/fetch/articles-by-search-v2";
            // Only the keyword is inserted unencoded; the rest of the query value is already
            // percent-encoded, where %7B and %7D are braces, %22 double quotes, %3A colons and %2C
            // commas.
            string QueryString = searchUrl + "?query=%7B%22keyword%22%3A%22'" + keyword + "'%22%2C%22offset%22%3A0%2C%22orderby%22%3A%22display_date%3Adesc%22%2C%22size%22%3A10%2C%22website%22%3A%22reuters%22%7D&d=98&_website=reuters";
            string responselist = URLRequest(QueryString);



            if (!string.IsNullOrEmpty(responselist))
            {
                // Deserializes into ReutersModel and walks result.articles; Author is left empty
                // and SourceUrl is the same fixed site address for every article.
                var objResponse = JsonConvert.DeserializeObject<ReutersModel>(responselist);

                doc.LoadHtml(responselist);
                foreach (var item in objResponse.result.articles)
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.Headline = item.title;
                    model.Content = item.description;
                    model.Author = "";
                    model.SourceName = "Reuters";
                    model.SourceUrl = "https://www.reuters.com/";
                    model.PublishDate = item.published_time;
                    MarkNegative(model);
                    list.Add(model);
                }
            }
        }
        #region HelperMethods
        /// <summary>
        /// Depth-first search for the first element whose whole class attribute equals ClassName,
        /// returning its InnerText. The node itself is tested first, then each child in document
        /// order. A matching child returns at once, while a child with its own children is searched
        /// recursively. For example, searching a block for gs-title two levels down returns that
        /// title's text once the earlier children's subtrees yield nothing. With no match anywhere
        /// the result is an empty string.
        /// </summary>
        public string GetNodeText(HtmlNode node, string ClassName)
        {
            string text = "";
            // The comparison is exact and case-sensitive on the full attribute value, so an
            // element with class 'gs-title extra' does not equal 'gs-title'.
            if (node.Attributes.Contains("class") && node.Attributes["class"].Value == ClassName)
                return node.InnerText;
            else
            {
                if (node.HasChildNodes)
                {

                    var children = node.ChildNodes;

                    foreach (var child in children)
                    {
                        if (child.Attributes.Contains("class") && child.Attributes["class"].Value == ClassName)
                            return child.InnerText;
                        // Only children that have child nodes of their own are recursed into; leaf
                        // children were already covered by the class check just above.
                        if (child.ChildNodes.Count > 0)
                        {
                            text = GetNodeText(child, ClassName);
                            // An empty result counts as no match, so a deeper element that matches
                            // but has empty text does not end the search; the next sibling is
                            // tried.
                            if (!string.IsNullOrEmpty(text))
                                return text;
                        }
                    }
                }
            }

            return text;
        }
        #endregion
        #region PEPList
        /// <summary>
        /// Next serial number for AML_SEARCH_HISTORY, written by the SELECT branch of ExecuteQuery
        /// and read by GetCrawlerData; it keeps its last value between calls on the same instance.
        /// </summary>
        private int MaxID = 0;
        /// <summary>
        /// Runs one statement by handing a delegate to Handler.ExecuteTransaction, which supplies
        /// the OracleCommand. A query containing SELECT must return an integer in its first cell;
        /// that value is parsed and incremented into MaxID. Any other statement goes to
        /// DB.ExecuteDML.
        /// </summary>
        public void ExecuteQuery(string query)
        {
            TransactionHandler Handler = new TransactionHandler();
            TransactionHandler.TransactionBody Body = delegate (OracleCommand command)
            {
                // The test is a case-sensitive substring check, so only statements containing the
                // uppercase word SELECT take the query branch.
                if (query.Contains("SELECT"))
                {
                    DataTable dtMaxID = DB.ExecuteQuery(query, command);
                    // int.Parse throws if the first cell is not an integer text; a stored maximum
                    // of 41 makes MaxID 42, and a query result of 0 makes it 1.
                    MaxID = int.Parse(dtMaxID.Rows[0][0].ToString());
                    MaxID++;
                }
                else
                {
                    DB.ExecuteDML(query, command);
                }
            };
            Handler.ExecuteTransaction(Body);
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a SQL string literal, for example
        /// it's becomes it''s; null becomes an empty string.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }


        /// <summary>
        /// Finds rows whose uppercased name matches the uppercased keyword through LIKE, so case is
        /// ignored and the match is exact unless the keyword itself carries % or _ wildcards. Each
        /// row becomes an item with IsPEP true and a Profile copied column by column; Headline and
        /// Content are not set and MarkNegative is not run.
        /// </summary>
        public void FillFromPEPList(List<AMLNewsDataModel> PEPList, string keyword)
        {
            string Command = "select * from AML_PEP_ENTITY_HEADER_T where upper(name) like upper('" + EscapeSqlValue(keyword) + "')";
            // This query runs through DB.ExecuteQuery without a command argument, outside the
            // TransactionHandler used by ExecuteQuery in this class.
            DataTable dtPEPList = DB.ExecuteQuery(Command);
            if(dtPEPList.Rows.Count>0)
            {
                foreach (System.Data.DataRow row in dtPEPList.Rows)
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.IsPEP = true;
                    AMLProfileDataModel profileData = new AMLProfileDataModel();
                    // Each read uses the DataRow column indexer, which throws if the result lacks
                    // that column; database nulls turn into empty strings through ToString.
                    profileData.name = row["name"].ToString();
                    profileData.schema = row["schema"].ToString();
                    profileData.birth_date = row["birth_date"].ToString();
                    profileData.addresses = row["addresses"].ToString();
                    profileData.identifiers = row["identifiers"].ToString();
                    profileData.sanctions = row["sanctions"].ToString();
                    profileData.first_seen = row["first_seen"].ToString();
                    profileData.last_seen = row["last_seen"].ToString();
                    model.Profile = profileData;
                    PEPList.Add(model);
                }
            }
            
        }

        /// <summary>
        /// Same lookup pattern as FillFromPEPList, matching on the firstName column and copying
        /// only the first, middle and last name parts; these items are also flagged IsPEP.
        /// </summary>
        public void FillFromEUList(List<AMLNewsDataModel> PEPList, string keyword)
        {
            string Command = "select * from AML_EU_ALIAS_T where upper(firstName) like upper('" + EscapeSqlValue(keyword) + "')";
            DataTable dtPEPList = DB.ExecuteQuery(Command);
            if (dtPEPList.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in dtPEPList.Rows)
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.IsPEP = true;
                    AMLProfileDataModel profileData = new AMLProfileDataModel();
                    profileData.firstName = row["firstName"].ToString();
                    profileData.middleName = row["middleName"].ToString();
                    profileData.lastName = row["lastName"].ToString();
                  
                    model.Profile = profileData;
                    PEPList.Add(model);
                }
            }

        }

        /// <summary>
        /// Matches the keyword against name_1 only and copies the name, birth, identity, address
        /// and listing columns into the profile, so every one of those columns must exist in the
        /// table.
        /// </summary>
        public void FillFromUKList(List<AMLNewsDataModel> PEPList, string keyword)
        {
            string Command = "select * from AML_UK_ENTITY_HEADER_T where upper(name_1) like upper('" + EscapeSqlValue(keyword) + "')";
            DataTable dtPEPList = DB.ExecuteQuery(Command);
            if (dtPEPList.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in dtPEPList.Rows)
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.IsPEP = true;
                    AMLProfileDataModel profileData = new AMLProfileDataModel();
                    profileData.name_1 = row["name_1"].ToString();
                    profileData.name_2 = row["name_2"].ToString();
                    profileData.name_3 = row["name_3"].ToString();
                    profileData.name_4 = row["name_4"].ToString();
                    profileData.name_5 = row["name_5"].ToString();
                    profileData.name_6 = row["name_6"].ToString();
                    profileData.title = row["title"].ToString();
                    profileData.name_non_latin_script = row["name_non_latin_script"].ToString();
                    profileData.non_latin_script_type = row["non_latin_script_type"].ToString();
                    profileData.non_latin_script_language = row["non_latin_script_language"].ToString();
                    profileData.dob = row["dob"].ToString();
                    profileData.town_of_birth = row["town_of_birth"].ToString();
                    profileData.country_of_birth = row["country_of_birth"].ToString();
                    profileData.nationality = row["nationality"].ToString();
                    profileData.passport_number = row["passport_number"].ToString();
                    profileData.passport_details = row["passport_details"].ToString();
                    profileData.national_identification_number = row["national_identification_number"].ToString();
                    profileData.national_identification_details = row["national_identification_details"].ToString();
                    profileData.position = row["position"].ToString();
                    profileData.address_1 = row["address_1"].ToString();
                    profileData.address_2 = row["address_2"].ToString();
                    profileData.address_3 = row["address_3"].ToString();
                    profileData.address_4 = row["address_4"].ToString();
                    profileData.address_5 = row["address_5"].ToString();
                    profileData.address_6 = row["address_6"].ToString();
                    profileData.post_zip_code = row["post_zip_code"].ToString();
                    profileData.country = row["country"].ToString();
                    profileData.other_information = row["other_information"].ToString();
                    profileData.group_type = row["group_type"].ToString();
                    profileData.alias_type = row["alias_type"].ToString();
                    profileData.alias_quality = row["alias_quality"].ToString();
                    profileData.listed_on = row["listed_on"].ToString();
                    profileData.uk_sanctions_list_date_designated = row["uk_sanctions_list_date_designated"].ToString();
                    profileData.last_updated = row["last_updated"].ToString();
                   
                    model.Profile = profileData;
                    PEPList.Add(model);
                }
            }

        }

        /// <summary>
        /// Matches on first_name case-insensitively and copies the name parts, list type, reference
        /// number and creation details; as with the other table lookups, each result is marked
        /// IsPEP.
        /// </summary>
        public void FillFromUNList(List<AMLNewsDataModel> PEPList, string keyword)
        {
            string Command = "select * from AML_ENTITY_HEADER_T where upper(first_name) like upper('" + EscapeSqlValue(keyword) + "')";
            DataTable dtPEPList = DB.ExecuteQuery(Command);
            if (dtPEPList.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in dtPEPList.Rows)
                {
                    AMLNewsDataModel model = new AMLNewsDataModel();
                    model.IsPEP = true;
                    AMLProfileDataModel profileData = new AMLProfileDataModel();
                    profileData.versionnum = row["versionnum"].ToString();
                    profileData.first_name = row["first_name"].ToString();
                    profileData.second_name = row["second_name"].ToString();
                    profileData.third_name = row["third_name"].ToString();
                    profileData.fourth_name = row["fourth_name"].ToString();
                    profileData.un_list_type = row["un_list_type"].ToString();
                    profileData.reference_number = row["reference_number"].ToString();
                    profileData.name_original_script = row["name_original_script"].ToString();
                    profileData.gender = row["gender"].ToString();
                    profileData.comments1 = row["comments1"].ToString();
                    profileData.list_type = row["list_type"].ToString();
                    profileData.sort_key_last_mod = row["sort_key_last_mod"].ToString();
                    profileData.submitted_by = row["submitted_by"].ToString();
                    profileData.created_by = row["created_by"].ToString();
                    profileData.creation_date = row["creation_date"].ToString();
                  
                    model.Profile = profileData;
                    PEPList.Add(model);
                }
            }

        }
        #endregion
        /// <summary>
        /// Collects results from the JSON article search, writes one AML_SEARCH_HISTORY row per
        /// result under UserId, and returns the same list. Each iteration first runs the
        /// MAX(SERIAL_NO) query so MaxID holds the next number, then inserts; for three results and
        /// a stored maximum of 41 the rows get serials 42, 43 and 44. With no results, nothing is
        /// written and an empty list comes back.
        /// </summary>
        public List<AMLNewsDataModel> GetCrawlerData(string keyword, string UserId)
        {
            List<AMLNewsDataModel> list = new List<AMLNewsDataModel>();

            FillFromReuters2(list, keyword);


            string q = "";
            for (int i = 0; i < list.Count; i++)
            {
                // Re-read on every iteration because each insert raises the maximum; reading it
                // once before the loop would give every row the same serial.
                string Command = "SELECT to_number(" + DBSyntax.NVL + "(MAX(SERIAL_NO),0)) FROM AML_SEARCH_HISTORY";
                ExecuteQuery(Command);

                // Items without text store an empty SEARCH_RESULT instead of being skipped, so
                // every result still gets a history row.
                if(string.IsNullOrEmpty(list[i].Content))
                {
                    // MaxID is written as a quoted value and holds the number the SELECT just
                    // before this computed.
                    q = "insert into AML_SEARCH_HISTORY (USER_ID,SERIAL_NO,SEARCH_TERM,SEARCH_RESULT,DateTimeStamp) values ('" + EscapeSqlValue(UserId) + "','" + MaxID.ToString() + "','" + EscapeSqlValue(keyword) + "','', " + DBSyntax.GetSysdateSyntax() + ")";
                }
                else
                {
                    // Single quotes in the content become spaces rather than being doubled, so
                    // it's is stored as it s.
                    string Content = list[i].Content.Replace("'"," "); 
                    q = "insert into AML_SEARCH_HISTORY (USER_ID,SERIAL_NO,SEARCH_TERM,SEARCH_RESULT,DateTimeStamp) values ('" + EscapeSqlValue(UserId) + "','" + MaxID.ToString() + "','" + EscapeSqlValue(keyword) + "','" + Content + "', " + DBSyntax.GetSysdateSyntax() + ")";
                }
               
                // Each ExecuteQuery call builds its own TransactionHandler, so the SELECT and the
                // insert for a result are handed over as two separate units of work.
                ExecuteQuery(q); 
            }
           
            return list;
        }


        /// <summary>
        /// Flags the item when its headline or content contains any listed term, ignoring case and
        /// matching plain substrings, so arrest also matches arrested and crime matches cybercrime.
        /// It only ever sets IsNegative to true and never clears it. Headline and Content must both
        /// be non-null, since ToLower is called on each.
        /// </summary>
        public void MarkNegative(AMLNewsDataModel model)
        {
            List<string> lList = new List<string>()
            {
           "Serial Killer","Violent Crime","Victims","Perpetrator","Serial Arson","Serial Rape","Child Serial Killer","Pairs of Serial Killers","crime", "offense", "assassination", "assault", "blackmail", "bombing", "bribery", "burglary", "corruption", "cybercrime", "embezzlement", "forgery", "espionage", "fraud", "genocide", "hijack", "homicide", "kidnap", "looting", "lynching", "manslaughter", "mugging", "murder", "pickpocketing", "pilfering", "rape", "robbery", "shoplifting", "slander", "smuggling", "terrorism", "theft", "trafficking", "vandalism","launder","shock","suspend","warns", "slams","chaos","mistake","crisis","killer","critic","arrested","killing","arrest","stripped","invested","adversely"," weaponry","tobacco"
            };

            // Each term is lowercased and trimmed before the test, so ' weaponry' is compared as
            // weaponry; the loop keeps going after a hit, which leaves the result unchanged.
            foreach (var item in lList)
            {
                if (model.Headline.ToLower().Trim().Contains(item.ToLower().Trim()) || model.Content.ToLower().Trim().Contains(item.ToLower().Trim()))
                {
                    model.IsNegative = true;
                }
            }
        }
        /// <summary>
        /// Performs a blocking GET and returns the whole body as text. It returns null after
        /// logging when anything fails, including timeouts and HTTP error statuses, which
        /// GetResponse raises as WebException. Callers test with IsNullOrEmpty, so a failure and an
        /// empty body are handled the same way.
        /// </summary>
        private static string URLRequest(string url)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                // Timeout bounds the wait for the response and ReadWriteTimeout bounds each stream
                // read; both are 30000 ms, that is 30 seconds.
                request.Timeout = 30000;
                request.ReadWriteTimeout = 30000;
                // The same fixed mobile-browser user-agent string is sent with every request.
                request.UserAgent = "Mozilla/5.0 (compatible; MSIE 9.0; Windows Phone OS 7.5; Trident/5.0; IEMobile/9.0)";

                String txtresponse = null;

                using (WebResponse responsexml = request.GetResponse())
                {
                    using (var stream = responsexml.GetResponseStream())
                    {
                        // A StreamReader built without an encoding decodes as UTF-8 unless the
                        // body starts with a byte order mark naming another encoding.
                        using (var sr = new StreamReader(stream))
                        {
                            txtresponse = sr.ReadToEnd();
                        }
                    }
                }

                return txtresponse;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so no failure from fetching reaches
                // the FillFrom methods.
                LogHelper.WriteError(ex);
            }

            return null;
        }




    }
}
