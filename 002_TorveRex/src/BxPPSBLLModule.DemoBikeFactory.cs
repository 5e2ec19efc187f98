/*
 * Builds one fixed product tree for three bicycle variants. It does this by making one helper call
 * per parent–child pair, each with a decimal quantity and the same connection parameters. Strings
 * such as "Bicycle (tCI)" take "BM" strings as children, those take further "BM" strings or "BB"
 * strings, and "OB-" strings are attached beside them at most levels. The method keeps no state of
 * its own and returns nothing, so every effect comes from the helper, which receives the calls
 * strictly in the order listed. Most groups come in threes, one call per variant.
 */
using BxDALInterfaces;
using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets;

namespace TorveRex {
 public partial class BxPPSBLLModule: BxBLLModule {
  
  /// <summary>
  /// Runs straight through with no branches, loops or checks, so every call happens on each run, in
  /// the order written. The cp argument is forwarded untouched to every call and is never inspected
  /// here. If a call throws, the exception leaves this method and the remaining calls are skipped,
  /// and this method does not undo the calls already made. Running it twice sends every pair again,
  /// and there is no guard against that. Because the method is virtual, a derived class can replace
  /// the whole list.
  /// </summary>
  public virtual void BikeFactorySetup(BxDBConnectionParams cp) {
   // The three top-level variants differ only by the suffix in parentheses: tCI, tCR and tFR.
   // Every triple below keeps the order city, cross, freerd, so the first, second and third call
   // of a triple belong to tCI, tCR and tFR. The exceptions are nodes named by a number, or a node
   // shared by two variants. Here each variant gets its own crossb node at quantity 1.0.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"BM crossb (city)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"BM crossb (cross)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"BM crossb (freerd)", 1.0M);
   // The crossb nodes were only just passed as children above, and now they receive children of
   // their own, so the listing runs from the top down. The same child string under three different
   // parents is sent as three separate calls, one per parent, each here at 2.0.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (city)", @"BB scrw (13)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (cross)", @"BB scrw (13)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (freerd)", @"BB scrw (13)", 2.0M);
   // In a verbatim string a doubled quote stands for one quote character, so the child name passed
   // is BB pipe (1") with a single quote mark. The quantities in this group (200, 220, 160 and
   // 180) are passed through the same decimal argument as piece counts like 2.0. No conversion or
   // scaling happens in this method.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (city)", @"BB pipe (1"")", 200.0M);
   // The comma in "1,2" is a literal character of the name, not a decimal separator. The string
   // has to match exactly wherever the same part is named, as in the seatpo group further down,
   // which passes the same text.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (cross)", @"BB pipe (1,2"")", 220.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (freerd)", @"BB pipe (1,2"")", 220.0M);
   // Each crossb variant lists two pipe strings. City pairs the 1" pipe with 0.8", while cross and
   // freerd pair 1,2" with 0.8". Adding the two passed values gives 200 + 160 = 360 for city and
   // 220 + 180 = 400 for cross and freerd, although the two strings in each pair are different
   // children.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (city)", @"BB pipe (0.8"")", 160.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (cross)", @"BB pipe (0.8"")", 180.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (freerd)", @"BB pipe (0.8"")", 180.0M);
   // From here the crossb group attaches the OB- strings one triple at a time, each at 1.0: Cut,
   // bend, weld, degrease, ground, paint, dry. Strings are passed exactly as written, so the
   // capital C is part of "OB-Cut". Under the ordinal comparison that C# string equality uses by
   // default, it would not equal "OB-cut".
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (city)", @"OB-Cut", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (cross)", @"OB-Cut", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (freerd)", @"OB-Cut", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (city)", @"OB-bend", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (cross)", @"OB-bend", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (freerd)", @"OB-bend", 1.0M);
   // Only the crossb group passes "OB-weld". The handlb, fork and seatpo groups share several
   // other OB- strings with crossb, but none of them uses this one.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (city)", @"OB-weld", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (cross)", @"OB-weld", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (freerd)", @"OB-weld", 1.0M);
   // The order of OB- calls differs between groups. Crossb passes degrease before ground, while
   // the fork group passes ground before degrease. This method fixes only the call order, and any
   // meaning of sibling order is left to the helper.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (city)", @"OB-degrease", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (cross)", @"OB-degrease", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (freerd)", @"OB-degrease", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (city)", @"OB-ground", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (cross)", @"OB-ground", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (freerd)", @"OB-ground", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (city)", @"OB-paint", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (cross)", @"OB-paint", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (freerd)", @"OB-paint", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (city)", @"OB-dry", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (cross)", @"OB-dry", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM crossb (freerd)", @"OB-dry", 1.0M);
   // The handl branch has two levels. Handl holds the handlb node, levers, bike items, screws and
   // an OB- string, and handlb holds the handlp part and its own OB- strings. The listing finishes
   // handlb before it returns to the remaining children of handl.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"BM handl (city)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"BM handl (cross)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"BM handl (freerd)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (city)", @"BM handlb (city)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (cross)", @"BM handlb (cross)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (freerd)", @"BM handlb (freerd)", 1.0M);
   // Only city takes the 12" handlp string, and cross and freerd share the 10" one. As in the pipe
   // names, the doubled quote puts a single quote mark into the name.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (city)", @"BB handlp (12"")", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (cross)", @"BB handlp (10"")", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (freerd)", @"BB handlp (10"")", 1.0M);
   // The handlb OB- sequence is Cut, bend, degrease, chrome, polish, each at 1.0. Chrome and
   // polish appear again only under the seatpo nodes, which use the same sequence without bend.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (city)", @"OB-Cut", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (cross)", @"OB-Cut", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (freerd)", @"OB-Cut", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (city)", @"OB-bend", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (cross)", @"OB-bend", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (freerd)", @"OB-bend", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (city)", @"OB-degrease", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (cross)", @"OB-degrease", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (freerd)", @"OB-degrease", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (city)", @"OB-chrome", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (cross)", @"OB-chrome", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (freerd)", @"OB-chrome", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (city)", @"OB-polish", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (cross)", @"OB-polish", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handlb (freerd)", @"OB-polish", 1.0M);
   // With the handlb branch complete, the listing returns to the handl parent to add its direct
   // parts. Mixing levels like this changes nothing in this method's control flow, which is a flat
   // sequence of calls.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (city)", @"BB handll (hand)", 1.0M);
   // Cross and freerd share the "quick" lever and the "monolit" item, while city takes "hand" and
   // "light". The seat group below repeats this split with "BB seatl (hand)" for city and "BB
   // seatl (quick)" for the other two.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (cross)", @"BB handll (quick)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (freerd)", @"BB handll (quick)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (city)", @"BB handbi (light)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (cross)", @"BB handbi (monolit)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (freerd)", @"BB handbi (monolit)", 1.0M);
   // "BB scrw (13)" at 2.0 is passed under crossb, handl and seat. Each bicycle passes 1.0 for all
   // three of those nodes, so multiplying along each path and adding gives 1×2 + 1×2 + 1×2 = 6 of
   // this screw string per bicycle across those branches.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (city)", @"BB scrw (13)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (cross)", @"BB scrw (13)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (freerd)", @"BB scrw (13)", 2.0M);
   // "OB-assembly" at 1.0 is passed for handl here and later for fork, both wheels, chainw, seat,
   // both derailleur nodes, handbr and the bicycles. It is never passed for crossb, handlb or
   // seatpo.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (city)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (cross)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handl (freerd)", @"OB-assembly", 1.0M);
   // The fork branch goes deeper than the others. Besides its parts and OB- strings, it receives
   // the frwheel node near the end of its group, so the front wheel hangs under the fork, while
   // the rear wheel further down is a direct child of each bicycle.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"BM fork (city)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"BM fork (cross)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"BM fork (freerd)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (city)", @"BB fork (city)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (cross)", @"BB fork (cross)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (freerd)", @"BB fork (freerd)", 1.0M);
   // Screw and nut strings come in pairs matched by the number in parentheses, with equal
   // quantities: 1 of size 24 and 4 of size 10 per variant. Each is its own literal call, so
   // changing a screw quantity leaves its nut unchanged until that call is edited too.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (city)", @"BB scrw (24)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (cross)", @"BB scrw (24)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (freerd)", @"BB scrw (24)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (city)", @"BB scrw (10)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (cross)", @"BB scrw (10)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (freerd)", @"BB scrw (10)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (city)", @"BB scrwnut (24)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (cross)", @"BB scrwnut (24)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (freerd)", @"BB scrwnut (24)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (city)", @"BB scrwnut (10)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (cross)", @"BB scrwnut (10)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (freerd)", @"BB scrwnut (10)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (city)", @"OB-ground", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (cross)", @"OB-ground", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (freerd)", @"OB-ground", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (city)", @"OB-degrease", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (cross)", @"OB-degrease", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (freerd)", @"OB-degrease", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (city)", @"OB-paint", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (cross)", @"OB-paint", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (freerd)", @"OB-paint", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (city)", @"OB-dry", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (cross)", @"OB-dry", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (freerd)", @"OB-dry", 1.0M);
   // The fork group ends its OB- strings with assembly, after dry. Between the bicycle and the
   // fork the quantity is 1.0, so one fork per bicycle carries each of these.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (city)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (cross)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (freerd)", @"OB-assembly", 1.0M);
   // This quantity of 1.0, multiplied by the 1.0 passed from bicycle to fork, gives one front
   // wheel per bicycle along this path.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (city)", @"BM frwheel (city)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (cross)", @"BM frwheel (cross)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM fork (freerd)", @"BM frwheel (freerd)", 1.0M);
   // Rim hole count, spoke count and hub string agree within each variant. City uses the 32
   // strings with 32.0 spokes, and cross and freerd use the 36 strings with 36.0. The counts are
   // separate literals from the names, so editing a rim or hub string does not change the spoke
   // quantities below; they have to be edited together.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (city)", @"BB rim (32hole)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (cross)", @"BB rim (36hole)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (freerd)", @"BB rim (36hole)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (city)", @"BB spoke (normal)", 32.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (cross)", @"BB spoke (titan)", 36.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (freerd)", @"BB spoke (titan)", 36.0M);
   // "BB spoke" and "BB spoken" are two distinct strings, each passed with the same count as the
   // rim holes. A one-letter difference in these literals is enough to make a separate child.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (city)", @"BB spoken (normal)", 32.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (cross)", @"BB spoken (titan)", 36.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (freerd)", @"BB spoken (titan)", 36.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (city)", @"BB hubfr (32spoke)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (cross)", @"BB hubfr (36spoke)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (freerd)", @"BB hubfr (36spoke)", 1.0M);
   // Each variant gets a different tire string, while the tube strings are shared by cross and
   // freerd. The rear wheel group repeats exactly these tire and tube choices.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (city)", @"BB tire (comfort)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (cross)", @"BB tire (durabil)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (freerd)", @"BB tire (off-road)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (city)", @"BB tube (light)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (cross)", @"BB tube (latex)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (freerd)", @"BB tube (latex)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (city)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (cross)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (freerd)", @"OB-assembly", 1.0M);
   // "OB-balance" is passed only for the two wheel nodes, in each case right after "OB-assembly".
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (city)", @"OB-balance", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (cross)", @"OB-balance", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM frwheel (freerd)", @"OB-balance", 1.0M);
   // The rear wheel group mirrors the front wheel group. It uses the rear hub strings and adds one
   // gears part per variant (5, 7 and 8 gear), which line up with the derare nodes 5pos, 7pos and
   // 8pos chosen later for the same bicycles.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"BM rewheel (city)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"BM rewheel (cross)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"BM rewheel (freerd)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (city)", @"BB rim (32hole)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (cross)", @"BB rim (36hole)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (freerd)", @"BB rim (36hole)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (city)", @"BB hubre (32spoke)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (cross)", @"BB hubre (36spoke)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (freerd)", @"BB hubre (36spoke)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (city)", @"BB gears (5 gear)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (cross)", @"BB gears (7 gear)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (freerd)", @"BB gears (8 gear)", 1.0M);
   // Multiplying along bicycle, fork, front wheel (1×1×32) and bicycle, rear wheel (1×32) gives 32
   // + 32 = 64 of "BB spoke (normal)" per city bicycle. Cross and freerd come to 36 + 36 = 72 of
   // "BB spoke (titan)".
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (city)", @"BB spoke (normal)", 32.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (cross)", @"BB spoke (titan)", 36.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (freerd)", @"BB spoke (titan)", 36.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (city)", @"BB spoken (normal)", 32.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (cross)", @"BB spoken (titan)", 36.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (freerd)", @"BB spoken (titan)", 36.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (city)", @"BB tire (comfort)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (cross)", @"BB tire (durabil)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (freerd)", @"BB tire (off-road)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (city)", @"BB tube (light)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (cross)", @"BB tube (latex)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (freerd)", @"BB tube (latex)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (city)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (cross)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (freerd)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (city)", @"OB-balance", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (cross)", @"OB-balance", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM rewheel (freerd)", @"OB-balance", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"BM chainw (city)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"BM chainw (cross)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"BM chainw (freerd)", 1.0M);
   // In the chainw group, freerd moves every screw and nut one size up, to 18 and 16 where city
   // and cross use 16 and 12, with the same quantities of 2 and 4. The nut calls below mirror the
   // screw calls size for size and count for count.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (city)", @"BB scrw (16)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (cross)", @"BB scrw (16)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (freerd)", @"BB scrw (18)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (city)", @"BB scrw (12)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (cross)", @"BB scrw (12)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (freerd)", @"BB scrw (16)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (city)", @"BB scrwnut (16)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (cross)", @"BB scrwnut (16)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (freerd)", @"BB scrwnut (18)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (city)", @"BB scrwnut (12)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (cross)", @"BB scrwnut (12)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (freerd)", @"BB scrwnut (16)", 4.0M);
   // Each variant gets its own chain string at 1.0. The number in parentheses belongs to the name
   // only and is not fed into any quantity.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (city)", @"BB chain (100)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (cross)", @"BB chain (120)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (freerd)", @"BB chain (160)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (city)", @"BB pedalg (2 gear)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (cross)", @"BB pedalg (2 gear)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (freerd)", @"BB pedalg (3 gear)", 1.0M);
   // Pedals and winches go in at 2.0 per chainw node and the pedalh string at 1.0. The pedal
   // material differs for all three variants, while the winch and pedalh strings are shared by
   // cross and freerd.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (city)", @"BB pedal (plastic)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (cross)", @"BB pedal (titan)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (freerd)", @"BB pedal (steel)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (city)", @"BB winch (normal)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (cross)", @"BB winch (heavy)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (freerd)", @"BB winch (heavy)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (city)", @"BB pedalh (normal)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (cross)", @"BB pedalh (heavy)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (freerd)", @"BB pedalh (heavy)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (city)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (cross)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM chainw (freerd)", @"OB-assembly", 1.0M);
   // Each bicycle takes one seat node. The seat in turn holds a seatpo node that is named by a
   // number, not by variant, so the following triple uses 65, 60 and 75 in city, cross, freerd
   // order.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"BM seat (city)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"BM seat (cross)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"BM seat (freerd)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (city)", @"BM seatpo (65)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (cross)", @"BM seatpo (60)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (freerd)", @"BM seatpo (75)", 1.0M);
   // The number in each seatpo name matches the pipe quantity passed for it: 65.0 of the 1" pipe,
   // and 60.0 and 75.0 of the 1,2" pipe. Name and quantity are separate literals. Multiplied
   // through, a city bicycle reaches 200 + 65 = 265 of the 1" pipe string across the crossb and
   // seatpo paths.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (65)", @"BB pipe (1"")", 65.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (60)", @"BB pipe (1,2"")", 60.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (75)", @"BB pipe (1,2"")", 75.0M);
   // The seatpo OB- sequence is Cut, degrease, chrome, polish. It matches handlb except for bend.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (65)", @"OB-Cut", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (60)", @"OB-Cut", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (75)", @"OB-Cut", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (65)", @"OB-degrease", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (60)", @"OB-degrease", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (75)", @"OB-degrease", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (65)", @"OB-chrome", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (60)", @"OB-chrome", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (75)", @"OB-chrome", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (65)", @"OB-polish", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (60)", @"OB-polish", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seatpo (75)", @"OB-polish", 1.0M);
   // The seat attaches two matched screw/nut pairs per variant, 2 each of size 13 and 1 each of
   // size 16. All three variants use the same pairs.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (city)", @"BB scrw (13)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (cross)", @"BB scrw (13)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (freerd)", @"BB scrw (13)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (city)", @"BB scrwnut (13)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (cross)", @"BB scrwnut (13)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (freerd)", @"BB scrwnut (13)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (city)", @"BB scrw (16)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (cross)", @"BB scrw (16)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (freerd)", @"BB scrw (16)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (city)", @"BB scrwnut (16)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (cross)", @"BB scrwnut (16)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (freerd)", @"BB scrwnut (16)", 1.0M);
   // City takes the soft seatpa string and the hand seatl string, while cross and freerd share
   // hard and quick.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (city)", @"BB seatpa (soft)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (cross)", @"BB seatpa (hard)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (freerd)", @"BB seatpa (hard)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (city)", @"BB seatl (hand)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (cross)", @"BB seatl (quick)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (freerd)", @"BB seatl (quick)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (city)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (cross)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM seat (freerd)", @"OB-assembly", 1.0M);
   // Each derare node and the part inside it carry the same text in parentheses and differ only in
   // the BM/BB prefix, so each node holds one part with the same position label.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"BM derare (5pos)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"BM derare (7pos)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"BM derare (8pos)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (5pos)", @"BB derare (5pos)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (7pos)", @"BB derare (7pos)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (8pos)", @"BB derare (8pos)", 1.0M);
   // City takes the autom shifter and the other two take manual. The bowdsh strings step 80, 100
   // and 120 across the three variants.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (5pos)", @"BB shifter (autom)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (7pos)", @"BB shifter (manual)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (8pos)", @"BB shifter (manual)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (5pos)", @"BB bowdsh (80)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (7pos)", @"BB bowdsh (100)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (8pos)", @"BB bowdsh (120)", 1.0M);
   // "BB scrw (6)" is added to the same parent by both this block and the one below, with
   // different quantities (2 and 6). Whether these become separate lines or add together depends
   // on the helper.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (5pos)", @"BB scrw (6)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (7pos)", @"BB scrw (6)", 2.0M);
   // The same repeat affects 8pos with size 8. This call passes "BB scrw (8)" at 2.0 and the next
   // triple passes the same string at 4.0 to the same parent, so 8pos receives this screw string
   // twice.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (8pos)", @"BB scrw (8)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (5pos)", @"BB scrw (8)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (7pos)", @"BB scrw (8)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (8pos)", @"BB scrw (8)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (5pos)", @"BB scrw (6)", 6.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (7pos)", @"BB scrw (6)", 6.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (8pos)", @"BB scrw (6)", 6.0M);
   // The nut count of 6.0 per variant matches the 6.0 of "BB scrw (6)" in the triple just above.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (5pos)", @"BB scrwnut (6)", 6.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (7pos)", @"BB scrwnut (6)", 6.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (8pos)", @"BB scrwnut (6)", 6.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (5pos)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (7pos)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (8pos)", @"OB-assembly", 1.0M);
   // "OB-testing" is passed for both derailleur node sets and the bicycles. The brake node uses
   // the separate "OB-testingbr" string.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (5pos)", @"OB-testing", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (7pos)", @"OB-testing", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derare (8pos)", @"OB-testing", 1.0M);
   // The tCI and tCR bicycles both take "BM derafr (2pos)", and only tFR takes 3pos. In every
   // triple of the derafr group below, the first two calls therefore go to the same 2pos parent,
   // and the third goes to 3pos.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"BM derafr (2pos)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"BM derafr (2pos)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"BM derafr (3pos)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"BB derafr (2pos)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"BB derafr (2pos)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (3pos)", @"BB derafr (3pos)", 1.0M);
   // Because both of the first two slots name 2pos, that node receives both the autom and the
   // manual shifter strings, and both the 80 and the 100 bowdsh strings. The 3pos node receives
   // one of each.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"BB shifter (autom)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"BB shifter (manual)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (3pos)", @"BB shifter (manual)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"BB bowdsh (80)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"BB bowdsh (100)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (3pos)", @"BB bowdsh (120)", 1.0M);
   // For 2pos, "BB scrw (6)" arrives in four calls worth 4 + 4 + 2 + 2 = 12, and "BB scrw (8)" in
   // two calls worth 2 + 2 = 4. 3pos gets "BB scrw (8)" twice, worth 4 + 2 = 6. Whether these stay
   // separate lines or are added is up to the helper.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"BB scrw (6)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"BB scrw (6)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (3pos)", @"BB scrw (8)", 4.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"BB scrw (8)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"BB scrw (8)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (3pos)", @"BB scrw (8)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"BB scrw (6)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"BB scrw (6)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (3pos)", @"BB scrw (6)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"BB scrwnut (6)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"BB scrwnut (6)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (3pos)", @"BB scrwnut (6)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (3pos)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"OB-testing", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (2pos)", @"OB-testing", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM derafr (3pos)", @"OB-testing", 1.0M);
   // Handbr is the only node passed at 2.0 under the bicycles; every other node below a bicycle
   // goes in at 1.0. Multiplied through, a city bicycle reaches 2 × 2 = 4 of "BB brake (gum)" and
   // 2 × 8 = 16 each of "BB scrw (6)" and "BB scrwnut (6)" through this branch.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"BM handbr (city)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"BM handbr (cross)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"BM handbr (freerd)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (city)", @"BB brake (gum)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (cross)", @"BB brake (gum)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (freerd)", @"BB brake (carbon)", 2.0M);
   // Each variant gets a different brkarm string at 2.0. Each handbr node also takes two bowdbr
   // strings of different lengths: 100 and 60 for city, 120 and 60 for cross, and 120 and 80 for
   // freerd.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (city)", @"BB brkarm (T type)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (cross)", @"BB brkarm (I type)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (freerd)", @"BB brkarm (S type)", 2.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (city)", @"BB bowdbr (100)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (cross)", @"BB bowdbr (120)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (freerd)", @"BB bowdbr (120)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (city)", @"BB bowdbr (60)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (cross)", @"BB bowdbr (60)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (freerd)", @"BB bowdbr (80)", 1.0M);
   // In this group the nuts are passed before the screws, the reverse of the other groups. Both
   // come at 8.0 per variant, so the counts still match.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (city)", @"BB scrwnut (6)", 8.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (cross)", @"BB scrwnut (6)", 8.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (freerd)", @"BB scrwnut (6)", 8.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (city)", @"BB scrw (6)", 8.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (cross)", @"BB scrw (6)", 8.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (freerd)", @"BB scrw (6)", 8.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (city)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (cross)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (freerd)", @"OB-assembly", 1.0M);
   // "OB-testingbr" is passed only for the handbr nodes.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (city)", @"OB-testingbr", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (cross)", @"OB-testingbr", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"BM handbr (freerd)", @"OB-testingbr", 1.0M);
   // The bicycle-level OB- strings come after every bicycle node has all its children, in the
   // order assembly, installation, testing, clean. "OB-installation" and "OB-clean" are passed
   // only at this level.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"OB-assembly", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"OB-installation", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"OB-installation", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"OB-installation", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"OB-testing", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"OB-testing", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"OB-testing", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"OB-clean", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"OB-clean", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"OB-clean", 1.0M);
   // The bipack string is the only BB part passed directly under a bicycle. Every other BB part
   // sits under some BM node, and the three variants use paper, plastic and wood.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"BB bipack (paper)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"BB bipack (plastic)", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"BB bipack (wood)", 1.0M);
   // These are the final calls. "OB-Package" keeps its capital P and is passed only here, so the
   // method ends with each bicycle's package part followed by this OB- string, and it returns
   // without any summary or result.
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCI)", @"OB-Package", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tCR)", @"OB-Package", 1.0M);
   ProductTreesCreateOrAppendProductionBoMSimple(cp, @"Bicycle (tFR)", @"OB-Package", 1.0M);
   
  }

 }
}
