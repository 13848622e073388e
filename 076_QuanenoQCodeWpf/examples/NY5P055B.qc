[Option]
ICBody = NY5P055B
Client = Quaneno
