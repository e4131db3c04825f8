-- Game data of the server stand-in: the 17 tables the client's Table*.cs classes read (columns in their read order).
-- Extra columns at the end of a row (map, stars, mission, reward, goal, stages) are read by the server only.
-- A reward is "rt,rp,ra" (TYPE_REWARD, param, amount).

CREATE TABLE Cars (pid INTEGER PRIMARY KEY, mid INTEGER, order_key INTEGER, group_id INTEGER, grade INTEGER, is_reward INTEGER, name TEXT, desc_long TEXT, desc_short TEXT, desc_get TEXT, ab_icon TEXT);
INSERT INTO Cars VALUES
(1,1,1,1,2,0,'@CAR_NAME_1','@CAR_DESC_1','@CAR_SHORT_1','@CAR_GET_1','skill_01'),
(6,6,2,1,3,0,'@CAR_NAME_6','@CAR_DESC_6','@CAR_SHORT_6','@CAR_GET_6','skill_06'),
(2,2,3,1,1,1,'@CAR_NAME_2','@CAR_DESC_2','@CAR_SHORT_2','@CAR_GET_2','skill_02'),
(16,16,4,2,2,0,'@CAR_NAME_16','@CAR_DESC_16','@CAR_SHORT_16','@CAR_GET_16','skill_16'),
(21,21,5,2,3,0,'@CAR_NAME_21','@CAR_DESC_21','@CAR_SHORT_21','@CAR_GET_21','skill_21'),
(31,31,6,2,1,0,'@CAR_NAME_31','@CAR_DESC_31','@CAR_SHORT_31','@CAR_GET_31','skill_31'),
(50,50,7,2,1,1,'@CAR_NAME_50','@CAR_DESC_50','@CAR_SHORT_50','@CAR_GET_50','skill_50');

CREATE TABLE Pets (pid INTEGER PRIMARY KEY, mid INTEGER, order_key INTEGER, group_id INTEGER, grade INTEGER, is_reward INTEGER, name TEXT, desc_long TEXT, desc_short TEXT, desc_get TEXT);
INSERT INTO Pets VALUES
(1,1,1,1,2,0,'@PET_NAME_1','@PET_DESC_1','@PET_SHORT_1','@PET_GET_1'),
(2,2,2,1,3,0,'@PET_NAME_2','@PET_DESC_2','@PET_SHORT_2','@PET_GET_2'),
(3,3,3,2,1,0,'@PET_NAME_3','@PET_DESC_3','@PET_SHORT_3','@PET_GET_3'),
(4,4,4,2,2,1,'@PET_NAME_4','@PET_DESC_4','@PET_SHORT_4','@PET_GET_4'),
(10,10,5,1,1,1,'@PET_NAME_10','@PET_DESC_10','@PET_SHORT_10','@PET_GET_10');

CREATE TABLE CarCollections (group_id INTEGER PRIMARY KEY, units TEXT, cond INTEGER, name TEXT, desc TEXT);
INSERT INTO CarCollections VALUES
(1,'1,6,2',2,'@CAR_COL_NAME_1','@CAR_COL_DESC_1'),
(2,'16,21,31,50',3,'@CAR_COL_NAME_2','@CAR_COL_DESC_2');
CREATE TABLE CarCollectionSkills (group_id INTEGER, level INTEGER, icon1 TEXT, desc1 TEXT, show1 INTEGER, icon2 TEXT, desc2 TEXT, show2 INTEGER);
INSERT INTO CarCollectionSkills VALUES
(1,1,'car_skill_1','@CAR_SKILL_1_1',1,'car_bonus_1','@CAR_BONUS_1_1',0),
(1,2,'car_skill_1','@CAR_SKILL_1_2',1,'car_bonus_1','@CAR_BONUS_1_2',1),
(1,3,'car_skill_1','@CAR_SKILL_1_3',1,'car_bonus_1','@CAR_BONUS_1_3',1),
(2,1,'car_skill_2','@CAR_SKILL_2_1',1,'car_bonus_2','@CAR_BONUS_2_1',0),
(2,2,'car_skill_2','@CAR_SKILL_2_2',1,'car_bonus_2','@CAR_BONUS_2_2',1),
(2,3,'car_skill_2','@CAR_SKILL_2_3',1,'car_bonus_2','@CAR_BONUS_2_3',1),
(2,4,'car_skill_2','@CAR_SKILL_2_4',1,'car_bonus_2','@CAR_BONUS_2_4',1);
CREATE TABLE CarCards (pid INTEGER PRIMARY KEY);
INSERT INTO CarCards VALUES (1),(6),(2),(16),(21),(31),(50);

CREATE TABLE PetCollections (group_id INTEGER PRIMARY KEY, units TEXT, cond INTEGER, name TEXT, desc TEXT);
INSERT INTO PetCollections VALUES
(1,'1,2,10',2,'@PET_COL_NAME_1','@PET_COL_DESC_1'),
(2,'3,4',1,'@PET_COL_NAME_2','@PET_COL_DESC_2');
CREATE TABLE PetCollectionSkills (group_id INTEGER, level INTEGER, icon1 TEXT, desc1 TEXT, show1 INTEGER, icon2 TEXT, desc2 TEXT, show2 INTEGER);
INSERT INTO PetCollectionSkills VALUES
(1,1,'pet_skill_1','@PET_SKILL_1_1',1,'pet_bonus_1','@PET_BONUS_1_1',0),
(1,2,'pet_skill_1','@PET_SKILL_1_2',1,'pet_bonus_1','@PET_BONUS_1_2',1),
(2,1,'pet_skill_2','@PET_SKILL_2_1',1,'pet_bonus_2','@PET_BONUS_2_1',0),
(2,2,'pet_skill_2','@PET_SKILL_2_2',1,'pet_bonus_2','@PET_BONUS_2_2',1),
(1,3,'pet_skill_1','@PET_SKILL_1_3',1,'pet_bonus_1','@PET_BONUS_1_3',1);
CREATE TABLE PetCards (pid INTEGER PRIMARY KEY);
INSERT INTO PetCards VALUES (1),(2),(3),(4),(10);

CREATE TABLE Collections (gid INTEGER, rt INTEGER, rp INTEGER, ra INTEGER, ut1 INTEGER, id1 INTEGER, ut2 INTEGER, id2 INTEGER, ut3 INTEGER, id3 INTEGER, ut4 INTEGER, id4 INTEGER, ut5 INTEGER, id5 INTEGER, desc TEXT);
INSERT INTO Collections VALUES
(1,41,50,1,1,1,1,6,1,2,0,0,0,0,'@COL_DESC_1'),
(2,42,10,1,2,1,2,2,0,0,0,0,0,0,'@COL_DESC_2'),
(3,2,0,10,1,16,1,21,1,31,2,3,2,4,'@COL_DESC_3');

-- goal: the count a quest needs (server only). quest_type > 100 is a daily quest.
CREATE TABLE Quests (id INTEGER PRIMARY KEY, quest_type INTEGER, order_key INTEGER, name TEXT, reward_type INTEGER, reward_param INTEGER, reward_amount INTEGER, qc_aos TEXT, goal INTEGER);
INSERT INTO Quests VALUES
(1,28,1,'@QUEST_NAME_1',1,0,500,'ACH_1',5000),
(2,16,2,'@QUEST_NAME_2',2,0,5,'ACH_2',100),
(3,24,3,'@QUEST_NAME_3',1,0,300,'ACH_3',20),
(4,27,4,'@QUEST_NAME_4',63,0,1,'ACH_4',10),
(5,29,5,'@QUEST_NAME_5',21,0,2,'ACH_5',10),
(101,116,6,'@QUEST_NAME_101',1,0,200,'ACH_101',30),
(102,128,7,'@QUEST_NAME_102',22,0,1,'ACH_102',3000);

-- map: the race track; coin: coins for a top-3 finish (server only).
CREATE TABLE RaceLeagues (id INTEGER PRIMARY KEY, name TEXT, icon TEXT, map INTEGER, coin INTEGER);
INSERT INTO RaceLeagues VALUES (1,'@LEAGUE_1','trophy_bronze',301,100),(2,'@LEAGUE_2','trophy_silver',301,200),(3,'@LEAGUE_3','trophy_gold',301,300);

-- rank: the weekly rank up to which the reward is given (server only).
CREATE TABLE RaceRewards (id INTEGER PRIMARY KEY, name TEXT, reward_type INTEGER, reward_param INTEGER, reward_amount INTEGER, rank INTEGER);
INSERT INTO RaceRewards VALUES (1,'@RACE_REWARD_1',2,0,30,1),(2,'@RACE_REWARD_2',2,0,20,3),(3,'@RACE_REWARD_3',2,0,10,10),(4,'@RACE_REWARD_4',1,0,500,100000);

CREATE TABLE RewardTypes (id INTEGER PRIMARY KEY, name TEXT, desc TEXT, icon TEXT);
INSERT INTO RewardTypes VALUES
(0,'@RT_NAME_0','@RT_DESC_0','icon_reward_0'),
(1,'@RT_NAME_1','@RT_DESC_1','icon_reward_1'),
(2,'@RT_NAME_2','@RT_DESC_2','icon_reward_2'),
(3,'@RT_NAME_3','@RT_DESC_3','icon_reward_3'),
(4,'@RT_NAME_4','@RT_DESC_4','icon_reward_4'),
(5,'@RT_NAME_5','@RT_DESC_5','icon_reward_5'),
(6,'@RT_NAME_6','@RT_DESC_6','icon_reward_6'),
(7,'@RT_NAME_7','@RT_DESC_7','icon_reward_7'),
(8,'@RT_NAME_8','@RT_DESC_8','icon_reward_8'),
(9,'@RT_NAME_9','@RT_DESC_9','icon_reward_9'),
(10,'@RT_NAME_10','@RT_DESC_10','icon_reward_10'),
(11,'@RT_NAME_11','@RT_DESC_11','icon_reward_11'),
(12,'@RT_NAME_12','@RT_DESC_12','icon_reward_12'),
(13,'@RT_NAME_13','@RT_DESC_13','icon_reward_13'),
(14,'@RT_NAME_14','@RT_DESC_14','icon_reward_14'),
(15,'@RT_NAME_15','@RT_DESC_15','icon_reward_15'),
(21,'@RT_NAME_21','@RT_DESC_21','icon_reward_21'),
(22,'@RT_NAME_22','@RT_DESC_22','icon_reward_22'),
(23,'@RT_NAME_23','@RT_DESC_23','icon_reward_23'),
(24,'@RT_NAME_24','@RT_DESC_24','icon_reward_24'),
(25,'@RT_NAME_25','@RT_DESC_25','icon_reward_25'),
(41,'@RT_NAME_41','@RT_DESC_41','icon_reward_41'),
(42,'@RT_NAME_42','@RT_DESC_42','icon_reward_42'),
(61,'@RT_NAME_61','@RT_DESC_61','icon_reward_61'),
(62,'@RT_NAME_62','@RT_DESC_62','icon_reward_62'),
(63,'@RT_NAME_63','@RT_DESC_63','icon_reward_63'),
(64,'@RT_NAME_64','@RT_DESC_64','icon_reward_64');

CREATE TABLE EventTypes (id INTEGER PRIMARY KEY, name TEXT, cond TEXT);
INSERT INTO EventTypes VALUES
(1,'@EVENT_NAME_1','@EVENT_COND_1'),
(2,'@EVENT_NAME_2','@EVENT_COND_2'),
(3,'@EVENT_NAME_3','@EVENT_COND_3'),
(4,'@EVENT_NAME_4','@EVENT_COND_4'),
(5,'@EVENT_NAME_5','@EVENT_COND_5'),
(6,'@EVENT_NAME_6','@EVENT_COND_6'),
(7,'@EVENT_NAME_7','@EVENT_COND_7'),
(8,'@EVENT_NAME_8','@EVENT_COND_8'),
(9,'@EVENT_NAME_9','@EVENT_COND_9'),
(10,'@EVENT_NAME_10','@EVENT_COND_10'),
(11,'@EVENT_NAME_11','@EVENT_COND_11'),
(12,'@EVENT_NAME_12','@EVENT_COND_12'),
(13,'@EVENT_NAME_13','@EVENT_COND_13'),
(14,'@EVENT_NAME_14','@EVENT_COND_14'),
(15,'@EVENT_NAME_15','@EVENT_COND_15'),
(16,'@EVENT_NAME_16','@EVENT_COND_16'),
(17,'@EVENT_NAME_17','@EVENT_COND_17'),
(18,'@EVENT_NAME_18','@EVENT_COND_18');

-- ut 1: unlocked by total stars (up). map: the crazy map, stages: stages of the route, track: the game track, reward: the route reward (server only).
CREATE TABLE CrazyChapters (id INTEGER PRIMARY KEY, name TEXT, ut INTEGER, up INTEGER, map INTEGER, stages INTEGER, track INTEGER, reward TEXT);
INSERT INTO CrazyChapters VALUES (1,'@CRAZY_NAME_1',1,0,11,5,201,'2,0,10'),(2,'@CRAZY_NAME_2',1,45,12,5,201,'42,10,1'),(3,'@CRAZY_NAME_3',1,75,13,5,201,'41,50,1');

-- desc: the chapter's bundle number. map: the chapter map, reward: the chapter clear reward (server only).
CREATE TABLE Chapters (id INTEGER PRIMARY KEY, name TEXT, desc TEXT, map INTEGER, reward TEXT);
INSERT INTO Chapters VALUES (1,'@CHAPTER_NAME_1','1',1,'63,0,1'),(2,'@CHAPTER_NAME_2','2',2,'64,0,1'),(3,'@CHAPTER_NAME_3','3',3,'2,0,20');

-- map: the game track; stars: scores for 1, 2, 3 stars; mission: "type,limit,rt,rp,ra" (type < 0: at most limit);
-- reward: the first clear reward (server only).
CREATE TABLE Stages (id INTEGER PRIMARY KEY, chapter_no INTEGER, stage_no INTEGER, mode INTEGER, icon INTEGER, clear_rt INTEGER, desc TEXT, desc_mission TEXT, map INTEGER, stars TEXT, mission TEXT, reward TEXT);
INSERT INTO Stages VALUES
(1,1,1,11,1,1,'@STAGE_DESC_1','@MISSION_2',100,'1100,2200,3300','2,5,1,0,100','1,0,110'),
(2,1,2,11,2,1,'@STAGE_DESC_2','@MISSION_L1',102,'1200,2400,3600','-1,60,1,0,100','1,0,120'),
(3,1,3,11,3,1,'@STAGE_DESC_3','@MISSION_5',103,'1300,2600,3900','5,5,2,0,2','1,0,130'),
(4,1,4,11,4,1,'@STAGE_DESC_4','@MISSION_3',101,'1400,2800,4200','3,1,21,0,1','1,0,140'),
(5,1,5,11,5,1,'@STAGE_DESC_5','@MISSION_2',102,'1500,3000,4500','2,10,1,0,200','1,0,150'),
(6,1,6,11,6,1,'@STAGE_DESC_6','@MISSION_2',103,'1600,3200,4800','2,5,1,0,100','1,0,160'),
(7,1,7,11,7,1,'@STAGE_DESC_7','@MISSION_L1',101,'1700,3400,5100','-1,60,1,0,100','1,0,170'),
(8,1,8,11,8,1,'@STAGE_DESC_8','@MISSION_5',102,'1800,3600,5400','5,5,2,0,2','1,0,180'),
(9,1,9,11,9,1,'@STAGE_DESC_9','@MISSION_3',103,'1900,3800,5700','3,1,21,0,1','1,0,190'),
(10,1,10,12,10,1,'@STAGE_DESC_10','@MISSION_2',110,'2000,4000,6000','2,10,1,0,200','2,0,5'),
(11,2,1,11,1,1,'@STAGE_DESC_11','@MISSION_2',102,'2100,4200,6300','2,5,1,0,100','1,0,210'),
(12,2,2,11,2,1,'@STAGE_DESC_12','@MISSION_L1',103,'2200,4400,6600','-1,60,1,0,100','1,0,220'),
(13,2,3,11,3,1,'@STAGE_DESC_13','@MISSION_5',101,'2300,4600,6900','5,5,2,0,2','1,0,230'),
(14,2,4,11,4,1,'@STAGE_DESC_14','@MISSION_3',102,'2400,4800,7200','3,1,21,0,1','1,0,240'),
(15,2,5,11,5,1,'@STAGE_DESC_15','@MISSION_2',103,'2500,5000,7500','2,10,1,0,200','1,0,250'),
(16,2,6,11,6,1,'@STAGE_DESC_16','@MISSION_2',101,'2600,5200,7800','2,5,1,0,100','1,0,260'),
(17,2,7,11,7,1,'@STAGE_DESC_17','@MISSION_L1',102,'2700,5400,8100','-1,60,1,0,100','1,0,270'),
(18,2,8,11,8,1,'@STAGE_DESC_18','@MISSION_5',103,'2800,5600,8400','5,5,2,0,2','1,0,280'),
(19,2,9,11,9,1,'@STAGE_DESC_19','@MISSION_3',101,'2900,5800,8700','3,1,21,0,1','1,0,290'),
(20,2,10,12,10,1,'@STAGE_DESC_20','@MISSION_2',110,'3000,6000,9000','2,10,1,0,200','2,0,5'),
(21,3,1,11,1,1,'@STAGE_DESC_21','@MISSION_2',103,'3100,6200,9300','2,5,1,0,100','1,0,310'),
(22,3,2,11,2,1,'@STAGE_DESC_22','@MISSION_L1',101,'3200,6400,9600','-1,60,1,0,100','1,0,320'),
(23,3,3,11,3,1,'@STAGE_DESC_23','@MISSION_5',102,'3300,6600,9900','5,5,2,0,2','1,0,330'),
(24,3,4,11,4,1,'@STAGE_DESC_24','@MISSION_3',103,'3400,6800,10200','3,1,21,0,1','1,0,340'),
(25,3,5,11,5,1,'@STAGE_DESC_25','@MISSION_2',101,'3500,7000,10500','2,10,1,0,200','1,0,350'),
(26,3,6,11,6,1,'@STAGE_DESC_26','@MISSION_2',102,'3600,7200,10800','2,5,1,0,100','1,0,360'),
(27,3,7,11,7,1,'@STAGE_DESC_27','@MISSION_L1',103,'3700,7400,11100','-1,60,1,0,100','1,0,370'),
(28,3,8,11,8,1,'@STAGE_DESC_28','@MISSION_5',101,'3800,7600,11400','5,5,2,0,2','1,0,380'),
(29,3,9,11,9,1,'@STAGE_DESC_29','@MISSION_3',102,'3900,7800,11700','3,1,21,0,1','1,0,390'),
(30,3,10,12,10,1,'@STAGE_DESC_30','@MISSION_2',110,'4000,8000,12000','2,10,1,0,200','2,0,5');
